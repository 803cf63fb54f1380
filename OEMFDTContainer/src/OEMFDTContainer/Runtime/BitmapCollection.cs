// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.Drawing;
using System.IO;
using System.Xml;

namespace OEMFDTContainer.Runtime
{
    /// <summary>The pictures a device type's FDT XML names (Bitmap elements: state and path of a picture file).</summary>
    public class BitmapCollection
    {
        readonly XmlDocument _doc = new XmlDocument { XmlResolver = null };

        /// <summary>Reads the device type's FDT XML; throws when it is no XML.</summary>
        public BitmapCollection(string fdtXml)
        {
            _doc.LoadXml(fdtXml);
        }

        /// <summary>The picture of the device state; null when the XML names none or its file is missing.</summary>
        public Bitmap GetBitmap(DTMDeviceState state)
        {
            foreach (XmlNode node in _doc.GetElementsByTagName("*"))
            {
                XmlElement element = node as XmlElement;
                if (element == null || element.LocalName != "Bitmap")
                    continue;
                if (!string.Equals(element.GetAttribute("state"), state.ToString(), StringComparison.OrdinalIgnoreCase))
                    continue;
                string stPath = element.GetAttribute("path");
                if (stPath != string.Empty && File.Exists(stPath))
                    return new Bitmap(stPath);
            }
            return null;
        }
    }
}
