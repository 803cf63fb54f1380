// Stand-in half of the host's device object plug-in (type PouDefinitions): compiled into part 028 beside its
// DeviceObject.cs, a plain replacement so the part compiles and runs; not the real host.
using System;
using System.Xml;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>POUs the device object writes into the language model.</summary>
    internal static class PouDefinitions
    {
        /// <summary>Writes the POU IoConfig__ErrorPou with the code (definitions and messages).</summary>
        public static void WriteIoConfigErrorPou(XmlWriter xmlWriter, Guid pouGuid, string stCode)
        {
            xmlWriter.WriteStartElement("pou");
            xmlWriter.WriteAttributeString("name", "IoConfig__ErrorPou");
            xmlWriter.WriteAttributeString("id", pouGuid.ToString());
            xmlWriter.WriteElementString("body", stCode);
            xmlWriter.WriteEndElement();
        }
    }
}
