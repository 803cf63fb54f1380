// Written for this build: 241's IP/MAC information of one network interface of a controller (not shipped).
namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch
{
    internal class IPMACInfo : IIPMACInfo
    {
        public IPMACInfo(string stIPAddress, string stMACAddress, string stFWVersion)
        {
            IPAddress = stIPAddress;
            MACAddress = stMACAddress;
            FWVersion = stFWVersion;
        }

        public string IPAddress { get; }

        public string MACAddress { get; }

        public string FWVersion { get; }
    }
}
