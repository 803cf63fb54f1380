// Written for this build: the PROFINET IO plug-in's GSDML reader (a device description file, XML), read with System.Xml; only what its callers use.
using System;
using System.Collections.Generic;
using System.Xml;

namespace PELTELOR.ElreVia.ProfinetIO.GSDML
{
    /// <summary>A GSDML device description: its vendor and device id, its access points and the modules of its module list.</summary>
    internal class ISO15745Profile
    {
        readonly List<ModuleItemT> _modules = new List<ModuleItemT>();
        readonly List<DeviceAccessPointItemT> _accessPoints = new List<DeviceAccessPointItemT>();

        /// <summary>The vendor and device id of the description's device identity (0: none).</summary>
        public int VendorID;
        public int DeviceID;

        /// <summary>The access point of the given ID, or null.</summary>
        public DeviceAccessPointItemT GetDeviceAccessPoint(string id)
        {
            return _accessPoints.Find(d => d.ID == id);
        }

        public ModuleItemT[] ModuleList
        {
            get { return _modules.ToArray(); }
        }

        /// <summary>Reads the description file at <paramref name="path"/>.</summary>
        public static ISO15745Profile Load(string path)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.Load(path);
            return Read(doc);
        }

        static ISO15745Profile Read(XmlDocument doc)
        {
            XmlElement root = doc.DocumentElement;
            if (root == null || root.LocalName != "ISO15745Profile")
                throw new FormatException("Not a GSDML device description (root element ISO15745Profile expected).");
            ISO15745Profile profile = new ISO15745Profile();
            foreach (XmlElement module in Descendants(root, "ModuleItem"))
                profile._modules.Add(ModuleItemT.Read(module));
            foreach (XmlElement dap in Descendants(root, "DeviceAccessPointItem"))
                profile._accessPoints.Add(DeviceAccessPointItemT.Read(dap));
            foreach (XmlElement identity in Descendants(root, "DeviceIdentity"))
            {
                profile.VendorID = Number(Attribute(identity, "VendorID"));
                profile.DeviceID = Number(Attribute(identity, "DeviceID"));
            }
            return profile;
        }

        /// <summary>A number written decimal or hexadecimal ("0x002A"); 0 when there is none.</summary>
        internal static int Number(string text)
        {
            if (string.IsNullOrEmpty(text))
                return 0;
            text = text.Trim();
            return text.StartsWith("0x", StringComparison.OrdinalIgnoreCase)
                ? Convert.ToInt32(text.Substring(2), 16)
                : int.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>The module of the module list with the given ID, or null.</summary>
        public ModuleItemT GetModule(string id)
        {
            return _modules.Find(m => m.ID == id);
        }

        internal static IEnumerable<XmlElement> Descendants(XmlElement parent, string localName)
        {
            foreach (XmlNode node in parent.GetElementsByTagName("*"))
            {
                XmlElement element = node as XmlElement;
                if (element != null && element.LocalName == localName)
                    yield return element;
            }
        }

        /// <summary>The attribute's text, or null when it is absent.</summary>
        internal static string Attribute(XmlElement element, string name)
        {
            XmlAttribute attribute = element.Attributes[name];
            return attribute == null ? null : attribute.Value;
        }
    }
}
