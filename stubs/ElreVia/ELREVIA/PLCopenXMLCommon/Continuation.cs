// Stand-in of the host (IDE core) type Continuation of the PLCopen XML exchange plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using PELTELOR.ElreVia.PLCopenXML;

namespace ELREVIA.PLCopenXMLCommon
{
    /// <summary>A continuation (the XML element "continuation"): goes on from the connector of the same name.</summary>
    public class Continuation : GraphicalObjectBase
    {
        public Continuation(XmlElement element, IPLCopenXMLImportReporter reporter, bool bSfc)
            : base(element, reporter, bSfc)
        {
            Name = PlcOpenXml.Attribute(element, "name");
            ConnectionPointOut = ConnectionPointOut.Read(element);
        }

        public string Name { get; }

        public ConnectionPointOut ConnectionPointOut { get; }

        protected override string ElementName
        {
            get { return "continuation"; }
        }

        protected override void DumpAttributes(XmlWriter writer)
        {
            PlcOpenXml.WriteAttribute(writer, "name", Name);
        }

        protected override void DumpContent(XmlWriter writer)
        {
            if (ConnectionPointOut != null)
                ConnectionPointOut.Dump(writer);
        }

        public override T CreateImplementationPart<T>(IImplementationPartFactory<T> factory)
        {
            return factory.CreateImplementationPart(this);
        }
    }
}
