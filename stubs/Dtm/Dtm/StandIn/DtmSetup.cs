// Stand-in of a device type manager (DTM) or fieldbus device, outside this build: a plain replacement; not a real DTM.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Xml;

namespace Dtm.StandIn
{
    /// <summary>
    /// An installed DTM, read from its setup file: a DtmSetup element (progId, name, version, fdtVersion, vendor) holding a
    /// DtmDeviceTypes element with a DtmDeviceType element per device type (name, category, version, vendor, deviceTypeId,
    /// softwareRevision, hardwareRevision, dataSetFormat, busAddress; children SupportedProtocol and RequiredProtocol (id,
    /// name), Channel (id, protocol), Function (id, label, application, ui, default), Document (id, label, path) and
    /// Parameter (name, value)).
    /// </summary>
    public class DtmSetup
    {
        public string ProgId { get; private set; }

        public string Name { get; private set; }

        public Version Version { get; private set; }

        public string FdtVersion { get; private set; }

        public string Vendor { get; private set; }

        public string FilePath { get; private set; }

        /// <summary>The DtmDeviceTypes element (its XML).</summary>
        public string DeviceTypesXml { get; private set; }

        public List<DtmDeviceTypeSetup> DeviceTypes { get; } = new List<DtmDeviceTypeSetup>();

        /// <summary>Reads a setup file; throws when it is no setup of a DTM.</summary>
        public static DtmSetup Read(string stFilePath)
        {
            XmlDocument doc = new XmlDocument { XmlResolver = null };
            doc.Load(stFilePath);
            XmlElement root = doc.DocumentElement;
            if (root == null || root.LocalName != "DtmSetup")
                throw new FormatException("'" + stFilePath + "' is no DTM setup file.");
            DtmSetup setup = new DtmSetup
            {
                FilePath = stFilePath,
                ProgId = Required(root, "progId"),
                Name = Required(root, "name"),
                Version = Version.Parse(Required(root, "version")),
                FdtVersion = root.GetAttribute("fdtVersion") == string.Empty ? "1.2" : root.GetAttribute("fdtVersion"),
                Vendor = root.GetAttribute("vendor")
            };
            XmlElement types = null;
            foreach (XmlNode node in root.ChildNodes)
            {
                if (node is XmlElement && node.LocalName == "DtmDeviceTypes")
                    types = (XmlElement)node;
            }
            if (types == null)
                throw new FormatException("The DTM '" + setup.ProgId + "' describes no device type.");
            setup.DeviceTypesXml = types.OuterXml;
            foreach (XmlNode node in types.ChildNodes)
            {
                XmlElement type = node as XmlElement;
                if (type != null && type.LocalName == "DtmDeviceType")
                    setup.DeviceTypes.Add(ReadDeviceType(type, setup));
            }
            if (setup.DeviceTypes.Count == 0)
                throw new FormatException("The DTM '" + setup.ProgId + "' describes no device type.");
            return setup;
        }

        static DtmDeviceTypeSetup ReadDeviceType(XmlElement type, DtmSetup setup)
        {
            DtmDeviceTypeSetup deviceType = new DtmDeviceTypeSetup
            {
                Name = Required(type, "name"),
                Category = Or(type.GetAttribute("category"), "device").ToLowerInvariant(),
                Version = Or(type.GetAttribute("version"), setup.Version.ToString()),
                Vendor = Or(type.GetAttribute("vendor"), setup.Vendor),
                DeviceTypeId = type.GetAttribute("deviceTypeId"),
                SoftwareRevision = type.GetAttribute("softwareRevision"),
                HardwareRevision = type.GetAttribute("hardwareRevision"),
                DataSetFormat = Or(type.GetAttribute("dataSetFormat"), setup.ProgId),
                BusAddress = Or(type.GetAttribute("busAddress"), "1"),
                Xml = type.OuterXml,
                Element = type
            };
            foreach (XmlNode node in type.ChildNodes)
            {
                XmlElement child = node as XmlElement;
                if (child == null)
                    continue;
                switch (child.LocalName)
                {
                    case "SupportedProtocol":
                        deviceType.SupportedProtocols.Add(ReadProtocol(child));
                        break;
                    case "RequiredProtocol":
                        deviceType.RequiredProtocols.Add(ReadProtocol(child));
                        break;
                    case "Channel":
                        deviceType.Channels.Add(new DtmChannelSetup(Required(child, "id"), new DtmProtocol(new Guid(Required(child, "protocol")), child.GetAttribute("name"))));
                        break;
                    case "Function":
                    case "Document":
                        deviceType.Functions.Add(new DtmFunctionSetup
                        {
                            Id = int.Parse(Required(child, "id"), CultureInfo.InvariantCulture),
                            Label = Required(child, "label"),
                            Application = child.GetAttribute("application"),
                            HasUi = child.LocalName == "Function" && child.GetAttribute("ui") != "false",
                            DocumentPath = child.LocalName == "Document" ? Required(child, "path") : null,
                            IsDefault = child.GetAttribute("default") == "true"
                        });
                        break;
                    case "Parameter":
                        deviceType.Parameters.Add(new KeyValuePair<string, string>(Required(child, "name"), child.GetAttribute("value")));
                        break;
                }
            }
            if (deviceType.Channels.Count == 0)
            {
                for (int i = 0; i < deviceType.RequiredProtocols.Count && deviceType.Category != "device"; i++)
                    deviceType.Channels.Add(new DtmChannelSetup("Channel" + (i + 1).ToString(CultureInfo.InvariantCulture), deviceType.RequiredProtocols[i]));
            }
            return deviceType;
        }

        static DtmProtocol ReadProtocol(XmlElement element)
        {
            return new DtmProtocol(new Guid(Required(element, "id")), element.GetAttribute("name"));
        }

        static string Required(XmlElement element, string stAttribute)
        {
            string stValue = element.GetAttribute(stAttribute);
            if (string.IsNullOrEmpty(stValue))
                throw new FormatException("The element " + element.LocalName + " of a DTM setup lacks its attribute '" + stAttribute + "'.");
            return stValue;
        }

        static string Or(string stValue, string stDefault)
        {
            return string.IsNullOrEmpty(stValue) ? stDefault : stValue;
        }
    }
}
