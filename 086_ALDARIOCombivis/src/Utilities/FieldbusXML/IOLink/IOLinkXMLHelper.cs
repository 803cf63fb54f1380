/*
 * Loads IO-Link device description XML into an IODevice. It also builds paths to a template and
 * image files in the "IO-Link" subfolder of the additionals path. GetIODDDeviceInfo deserializes a
 * mapping file into IOLinkDeviceIDs and DeviceID objects, then searches it for a device whose PU
 * and CB values match the two given config IDs.
 */
using Aldario.Common.IoddXmlModel;
using Aldario.Common.XmlUtilities;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ALDARIO.Combivis.Utilities.FieldbusXML.IOLink
{
    public class IOLinkXMLHelper
    {
        public const ushort VENDOR_ID_IOLINK = 0x0177;

        /// <summary>
        /// Has no try/catch, so any exception from the deserializer reaches the caller.
        /// </summary>
        public static IODevice LoadIOLinkDeviceDescription(string filePath)
        {
            return XmlDeSerializer.XMLDeserializeFile<IODevice>(filePath);
        }

        public static string GetIOLinkTemplatePath()
        {
            return Path.Combine(Path.Combine(ALDARIOUtilities.Common.ALDARIOAdditionalsPath, "IO-Link"), "ALDARIO_IODD_Template.xml");
        }

        /// <summary>
        /// Returns three image paths and does not check whether any of the files exist.
        /// </summary>
        public static IEnumerable<string> GetIOLinkAdditionalFiles()
        {
            return new List<string>
            {
                { Path.Combine(Path.Combine(ALDARIOUtilities.Common.ALDARIOAdditionalsPath, "IO-Link"), "KEBIODDD-logo.png") },
                { Path.Combine(Path.Combine(ALDARIOUtilities.Common.ALDARIOAdditionalsPath, "IO-Link"), "ALDARIO_Device-icon.png") },
                { Path.Combine(Path.Combine(ALDARIOUtilities.Common.ALDARIOAdditionalsPath, "IO-Link"), "ALDARIO_Device-pic.png") }
                    };
        }

        /// <summary>
        /// The first entry with CB equal to cfgIdOperator and PU equal to cfgIdDevice wins. For
        /// example, an entry with PU=5 and CB=2 matches (5, 2). The int/uint comparison is done as
        /// long, so a negative ID never matches. A missing file or bad XML is swallowed, giving
        /// false with 0 and an empty name.
        /// </summary>
        public static bool GetIODDDeviceInfo(int cfgIdDevice, int cfgIdOperator, out uint deviceID, out string deviceName)
        {
            deviceID = 0;
            deviceName = string.Empty;
            try
            {
                var iolink_deviceIDs = XmlDeSerializer.XMLDeserializeFile<IOLinkDeviceIDs>(Path.Combine(Path.Combine(ALDARIOUtilities.Common.ALDARIOAdditionalsPath, "IO-Link"), "ALDARIO_DeviceIDs.xml"));
                foreach (DeviceID id in iolink_deviceIDs.DeviceIDs)
                {
                    if (id.CB == cfgIdOperator && id.PU == cfgIdDevice)
                    {
                        // Found
                        deviceID = id.ID;
                        deviceName = id.DeviceName;
                        return true;
                    }
                }
            }
            catch
            {
            }
            return false;
        }
    }

    [XmlRoot("IOLinkDeviceIDs")]
    public class IOLinkDeviceIDs
    {
        public IOLinkDeviceIDs()
        {
            DeviceIDs = new List<DeviceID>();
        }

        /// <summary>
        /// Because XmlElement is on a list, each DeviceID element sits directly under the root,
        /// with no wrapping element.
        /// </summary>
        [XmlElement("DeviceID")]
        public List<DeviceID> DeviceIDs { get; set; }
    }

    public class DeviceID
    {
        [XmlElement("ID")]
        public uint ID { get; set; }
        [XmlElement("PU")]
        public uint PU { get; set; }
        [XmlElement("CB")]
        public uint CB { get; set; }
        /// <summary>
        /// Only ID, PU, CB and DeviceName are read by GetIODDDeviceInfo.
        /// </summary>
        [XmlElement("Date")]
        public System.DateTime Date { get; set; }
        [XmlElement("DeviceName")]
        public string DeviceName { get; set; }
        [XmlElement("Comment")]
        public string Comment { get; set; }
    }
}
