// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.Xml;
using Fdt.Dtm;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// The type of a DTM the frame can instantiate: the DTM's program id, its FDT version and the device type (its FDT XML,
    /// a DtmDeviceType element, from which name, vendor, version and data set format are read).
    /// </summary>
    public class TypeInfoProvider
    {
        internal TypeInfoProvider()
        {
        }

        /// <summary>The type of the DTM of the program id for the device type the FDT XML describes (its first DtmDeviceType element).</summary>
        public static TypeInfoProvider Create(DtmCategory category, string progId, string deviceTypeInfoXml, FDTVersion fdtVersion)
        {
            if (string.IsNullOrEmpty(progId))
                throw new ArgumentNullException("progId");
            // an FDT 1.2 DTM is known by its program id
            TypeInfoProvider info = fdtVersion != null && fdtVersion.Major == 1 ? new Fdt12xTypeInfoProvider() : new TypeInfoProvider();
            info.Init(new TypeInfoProvider
            {
                DTMType = category,
                ProgId = progId,
                DeviceTypeInfoXml = deviceTypeInfoXml ?? string.Empty,
                FdtVersion = fdtVersion,
                Name = progId,
                Vendor = string.Empty,
                Version = string.Empty,
                CurrentDataSetFormat = new DatasetFormat(progId, progId)
            });
            XmlElement deviceType = FindDeviceType(info.DeviceTypeInfoXml);
            if (deviceType != null)
            {
                info.Name = Or(deviceType.GetAttribute("name"), progId);
                info.Vendor = deviceType.GetAttribute("vendor");
                info.Version = deviceType.GetAttribute("version");
                string stFormat = Or(deviceType.GetAttribute("dataSetFormat"), progId);
                info.CurrentDataSetFormat = new DatasetFormat(stFormat, stFormat);
            }
            return info;
        }

        void Init(TypeInfoProvider values)
        {
            DTMType = values.DTMType;
            ProgId = values.ProgId;
            DeviceTypeInfoXml = values.DeviceTypeInfoXml;
            FdtVersion = values.FdtVersion;
            Name = values.Name;
            Vendor = values.Vendor;
            Version = values.Version;
            CurrentDataSetFormat = values.CurrentDataSetFormat;
        }

        static XmlElement FindDeviceType(string stXml)
        {
            if (string.IsNullOrEmpty(stXml))
                return null;
            try
            {
                XmlDocument doc = new XmlDocument { XmlResolver = null };
                string stText = stXml.Trim();
                // the device type information is stored as a CDATA section of a description's attribute
                if (stText.StartsWith("<![CDATA[") && stText.EndsWith("]]>"))
                    stText = stText.Substring(9, stText.Length - 12).Trim();
                if (stText.StartsWith("<?xml"))
                    stText = stText.Substring(stText.IndexOf("?>", StringComparison.Ordinal) + 2);
                doc.LoadXml(stText);
                foreach (XmlNode node in doc.GetElementsByTagName("*"))
                {
                    if (node.LocalName == "DtmDeviceType")
                        return (XmlElement)node;
                }
            }
            catch (XmlException)
            {
            }
            return null;
        }

        static string Or(string stValue, string stDefault)
        {
            return string.IsNullOrEmpty(stValue) ? stDefault : stValue;
        }

        public DtmCategory DTMType { get; private set; }

        public string ProgId { get; private set; }

        /// <summary>The FDT XML of the device type (as it was given).</summary>
        public string DeviceTypeInfoXml { get; private set; }

        public FDTVersion FdtVersion { get; private set; }

        /// <summary>The name of the device type (the program id when the XML names none).</summary>
        public string Name { get; private set; }

        public string Vendor { get; private set; }

        public string Version { get; private set; }

        public DatasetFormat CurrentDataSetFormat { get; private set; }
    }
}
