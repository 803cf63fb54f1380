/*
 * Reads a PLC's network settings by sending a shell command for interface indexes 1 to 3 to an
 * online device, and turns each reply into an IP address, a MAC address and a firmware version.
 * Both public entry points connect through ShellCmdService, collect entries through
 * GetIPMACAddress, and close only a connection they opened. They report success only when at least
 * one entry was parsed. Each reply is split on ':' and its fields are decoded separately: field 0
 * as a hex IPv4 value, field 8 as a 12-digit MAC in reversed byte order, and field 9 as four hex
 * bytes of firmware version.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.ShowIPMACAddressPatch
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Commands;
    using PELTELOR.ElreVia.Core.Online;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    [TypeGuid("{51AD6749-350A-41D1-B86C-23F4966C3D73}")]
    internal class IPMACAddressService : IIPMACAddressService
    {
        /// <summary>
        /// The firmware version is read from field 9 of a reply that has at least 10 fields, as 8
        /// hex digits taken in pairs.
        /// </summary>
        private const int PLC_SHELL_CMD_RESPONSE_WITH_FW_VER_LENGTH = 10;
        private const int PLC_SHELL_CMD_RESPONSE_WITH_FW_VER_POS = 9;
        private const int FW_VER_LENGTH = 8;
        private const int FW_VER_SUB_ITEM_LENGTH = 2;

        /// <summary>
        /// The MAC address is read from field 8 of a reply that has at least 9 fields, as 12 hex
        /// digits taken in pairs.
        /// </summary>
        private const int PLC_SHELL_CMD_RESPONSE_WITH_MAC_LENGTH = 9;
        private const int PLC_SHELL_CMD_RESPONSE_WITH_MAC_POS = 8;
        private const int MAC_ADDRESS_LENGTH = 12;
        private const int MAC_ADDRESS_SUB_ITEM_LENGTH = 2;

        private static IIPMACAddressService _instance;
        /// <summary>
        /// The instance is created lazily on first use, and every caller shares it.
        /// </summary>
        public static IIPMACAddressService Instance => _instance ?? (_instance = new IPMACAddressService());

        /// <summary>
        /// Creates an online device for the given address, connects to it and reads its IP and MAC address information through shell commands.
        /// </summary>
        public bool TryGetIPMACAddress(string gatewayName, IDeviceAddress deviceAddress, out IList<IIPMACInfo> selectedIPMacList, out IOnlineDevice16 selectedOnlineDevice)
        {
            // The outputs are set first, so every return path, including a caught exception, gives
            // an empty list rather than null.
            selectedIPMacList = new List<IIPMACInfo>();
            selectedOnlineDevice = null;
            try
            {
                // A device that does not implement IOnlineDevice16 is treated as a failure.
                selectedOnlineDevice = APEnvironment.OnlineMgr.CreateOnlineDevice(gatewayName, deviceAddress) as IOnlineDevice16;
                if (selectedOnlineDevice == null)
                {
                    return false;
                }

                if (ShellCmdService.Instance.Connect(selectedOnlineDevice) == false)
                {
                    return false;
                }

                selectedIPMacList = GetIPMACAddress(selectedOnlineDevice);
                return selectedIPMacList.Any();
            }
            catch (CancelledByUserException)
            {
                // User cancellation goes up to the caller instead of being logged and turned into
                // false.
                throw;
            }
            catch (System.Exception ex)
            {
                APEnvironment.LogWrapper.ErrorFormat(nameof(IPMACAddressService), ex.Message);
                return false;
            }
            finally
            {
                // This runs on every exit, even when creation or connection failed; Disconnect
                // does nothing for a null device or one that is not connected.
                ShellCmdService.Instance.Disconnect(selectedOnlineDevice);
            }
        }

        /// <summary>
        /// Reads the IP and MAC address information of the given online device through shell commands.
        /// </summary>
        /// <param name="selectedOnlineDevice"></param>
        public bool TryGetIPMACAddress(IOnlineDevice23 selectedOnlineDevice, out IList<IIPMACInfo> selectedIPMacList, bool forceConnect)
        {
            selectedIPMacList = new List<IIPMACInfo>();
            if (selectedOnlineDevice == null)
            {
                return false;
            }

            // The connection state is kept so the finally block closes only a connection this call
            // opened and leaves the caller's connection open.
            var isConnectedBeforeExec = selectedOnlineDevice.IsConnected;
            try
            {
                // Without forceConnect, a disconnected device stays disconnected; the commands are
                // still sent, and if they fail the list simply stays empty.
                if (forceConnect && 
                    (isConnectedBeforeExec == false) && 
                    (ShellCmdService.Instance.Connect(selectedOnlineDevice) == false))
                {
                    return false;
                }

                selectedIPMacList = GetIPMACAddress(selectedOnlineDevice);
                return selectedIPMacList.Any();
            }
            catch (CancelledByUserException)
            {
                throw;
            }
            catch (System.Exception ex)
            {
                APEnvironment.LogWrapper.ErrorFormat(nameof(IPMACAddressService), ex.Message);
                return false;
            }
            finally
            {
                if (isConnectedBeforeExec == false && selectedOnlineDevice.IsConnected)
                {
                    ShellCmdService.Instance.Disconnect(selectedOnlineDevice);
                }
            }
        }

        /// <summary>
        /// Indexes 1, 2 and 3 are queried in turn. A reply is kept only if the command succeeded
        /// and the reply parses, and a failing index is skipped. The list therefore holds 0 to 3
        /// entries, in index order.
        /// </summary>
        private IList<IIPMACInfo> GetIPMACAddress(IOnlineDevice16 selectedOnlineDevice)
        {
            IList<IIPMACInfo> ipmacList = new List<IIPMACInfo>();
            for (int index = 1; index <= 3; index++)
            {
                string strCmd = string.Format(System.Globalization.CultureInfo.InvariantCulture, "PlcCmdGetIpInformation {0}", index);
                if (ShellCmdService.Instance.ExecuteShellSynchronous(selectedOnlineDevice, strCmd, out string sResult) &&
                    ParseIPMACInfo(sResult) != null)
                {
                    ipmacList.Add(ParseIPMACInfo(sResult));
                }
            }

            return ipmacList;
        }

        /// <summary>
        /// Attempts to parse the response of the PLC shell command.
        /// </summary>
        protected IIPMACInfo ParseIPMACInfo(string rawValue)
        {
            if (string.IsNullOrWhiteSpace(rawValue))
            {
                return null;
            }

            // in current version fw/ipconfigutility show data in format 'CCD6BC0100830A' instead of 'CC:D6:BC:01:00:83:0A'
            // thus, we use ':' to separate the data in current and previous fw version.
            var ipSettingArray = rawValue.Split(':');
            // Five fields are enough to produce an entry. With fewer than 9 or 10 fields the MAC
            // or firmware part comes back empty, and a bad IP field gives an empty IP, but the
            // entry is still returned.
            if (ipSettingArray.Length >= 5)
            {
                // IPAdress detect and parsing
                var ipAddressRaw = ipSettingArray[0];
                string ipAddress = GetIPAddress(ParseAddress(ipAddressRaw));
                string macAddress = GetMacAddress(ipSettingArray);
                string fwVersion = GetFWVersion(ipSettingArray);

                return new IPMACInfo(ipAddress, macAddress, fwVersion);
            }

            // return null if parsing or the format can't be determine
            return null;
        }

        private string GetIPAddress(IList<byte> ipAddress)
        {
            if (ipAddress == null || !ipAddress.Any())
            {
                return string.Empty;
            }

            var outputList = new List<string>();
            foreach (var value in ipAddress)
            {
                outputList.Add(value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            return string.Join(".", outputList.ToArray());
        }

        private IList<byte> ParseAddress(string address)
        {
            // Convert hex address to bytes
            try
            {
                // For example, '0100A8C0' parses to 0x0100A8C0. IPAddress stores the long low byte
                // first, so GetAddressBytes gives 192, 168, 0, 1. A value outside 0 to 0xFFFFFFFF
                // makes the constructor throw; the error is logged and an empty list is returned.
                if (long.TryParse(address, System.Globalization.NumberStyles.HexNumber, null, out long ip))
                {
                    return new System.Net.IPAddress(ip).GetAddressBytes();
                }
            }
            catch (System.Exception ex)
            {
                APEnvironment.LogWrapper.ErrorFormat(nameof(IPMACAddressService), "PLC IP Setting address '" + address + "': " + ex.Message);
            }

            return new List<byte>();
        }

        private string GetMacAddress(string[] ipSettingArray)
        {
            var macAddressArray = SplitToInfo(ipSettingArray, PLC_SHELL_CMD_RESPONSE_WITH_MAC_LENGTH, PLC_SHELL_CMD_RESPONSE_WITH_MAC_POS, MAC_ADDRESS_LENGTH, MAC_ADDRESS_SUB_ITEM_LENGTH);
            if (macAddressArray.Any())
            {
                // The pairs are reversed, so '112233445566' becomes '66:55:44:33:22:11'.
                return string.Join(":", macAddressArray.Reverse());
            }

            return string.Empty;
        }

        private string GetFWVersion(string[] ipSettingArray)
        {
            var fwVersionArray = SplitToInfo(ipSettingArray, PLC_SHELL_CMD_RESPONSE_WITH_FW_VER_LENGTH, PLC_SHELL_CMD_RESPONSE_WITH_FW_VER_POS, FW_VER_LENGTH, FW_VER_SUB_ITEM_LENGTH);
            // If any pair is not hex, the whole version is returned as empty.
            if (fwVersionArray.Any(i => int.TryParse(i, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out int _) == false))
            {
                return string.Empty;
            }

            var ints = fwVersionArray.Select(i => Convert.ToInt32(i, 16));
            if (ints.Any())
            {
                return string.Join(".", ints);
            }

            return string.Empty;
        }

        private static IEnumerable<string> SplitToInfo(string[] ipSettingArray, int requiredArrayLength, int valueIndex, int valueLength, int subValueLength)
        {
            // A reply that is too short for this field gives an empty sequence, and the caller
            // turns that into an empty string.
            if (ipSettingArray.Length < requiredArrayLength)
            {
                return new string[0];
            }

            var rawValue = ipSettingArray[valueIndex];
            // The field must have exactly the expected length; a longer or shorter value is
            // rejected rather than cut down.
            if (string.IsNullOrWhiteSpace(rawValue) ||
                    rawValue.Length != valueLength)
            {
                return new string[0];
            }

            // The field is cut into consecutive pieces of subValueLength characters, so 12
            // characters in pairs give 6 pieces. The sequence is evaluated lazily by the callers.
            return Enumerable.Range(0, rawValue.Length / subValueLength)
                            .Select(i => rawValue.Substring(i * subValueLength, subValueLength));
        }
    }
}
