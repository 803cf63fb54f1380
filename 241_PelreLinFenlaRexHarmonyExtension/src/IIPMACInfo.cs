namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch
{
    /// <summary>
    /// IPMACInfo 介面
    /// </summary>
    public interface IIPMACInfo
    {
        /// <summary>
        /// IP Address
        /// </summary>
        string IPAddress { get; }

        /// <summary>
        /// MAC Address
        /// </summary>
        string MACAddress { get; }

        /// <summary>
        /// PLC FW version
        /// </summary>
        string FWVersion { get; }
    }
}
