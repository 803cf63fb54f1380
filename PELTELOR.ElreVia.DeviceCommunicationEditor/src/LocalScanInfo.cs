// Written for this build: the device communication editor's own scan information of a controller found at an address (not shipped).
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.DeviceCommunicationEditor
{
    internal class LocalScanInfo : IScanInformation
    {
        public LocalScanInfo(string stDeviceName, string stIPAddressAndPort, string stTargetID, string stTargetVendor, string stTargetType, string stTargetVersion, string stDeviceVersion)
        {
            DeviceName = stDeviceName;
            IPAddressAndPort = stIPAddressAndPort;
            TargetID = stTargetID;
            TargetVendor = stTargetVendor;
            TargetType = stTargetType;
            TargetVersion = string.IsNullOrEmpty(stTargetVersion) ? stDeviceVersion : stTargetVersion;
            TargetName = stDeviceName;
        }

        public string DeviceName { get; set; }
        public string IPAddressAndPort { get; set; }
        public string TargetID { get; set; }
        public string TargetVendor { get; set; }
        public string TargetType { get; set; }
        public string TargetVersion { get; set; }
        public string TargetName { get; set; }

        /// <summary>Whether the controller was reached only with encrypted communication.</summary>
        public bool TryEncryptedCommunication { get; set; }
    }
}
