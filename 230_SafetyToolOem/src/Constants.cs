/*
 * Shared constants that the editors and factories compare connectors and parameters against:
 * interface names, module types, the address parameter id and device ids.
 */
namespace SafetyToolOem
{
    internal static class Constants
    {
        public const string MiiInterfaceName = "Nexto.MII";
        public const string CytatroInterfaceName = "Nexto.CYTATRO";

        public const long EthercatAddressParamId = 0x40110000;

        public const int CytatroBusMasterType = 0x9c80;
        public const int CytatroBusSlaveType = 0x9c81;

        public const string DeviceId3810 = "00CE 3810";
        public const string DeviceId5001 = "00CE 5001";
    }
}
