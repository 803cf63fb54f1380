/*
 * Harmony postfix on ScanDeviceFromTarget.ScanDevices that fills in alias values after the
 * original scan returns. It does so only when the scan enhancement is selected, the requested type
 * is an EtherCAT master, the ReadAliasFromADO0x12 option is on and the root device is itself an
 * EtherCAT master. It then walks the returned scanned-device tree with ReadAliasAddressRegister.
 * For every EtherCAT slave whose configured-address parameter parses as a ushort, it reads 4 bytes
 * at 0x12 through ECATService and writes the result into that slave's alias parameter. The online
 * device used for the reads is taken from the instance's private "_dev" field.
 */
using System;

using PelreLin.FenlaRex.Core.Interface.Constants;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyHub.Itf;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;
using System.Linq;



namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    [DiaAutoHarmonyPatch("{271EDB29-9F87-4372-8159-43EB7AA7D8EA}", "PELTELOR.ElreVia.DeviceScan.ScanDeviceFromTarget", "ScanDevices")]
    internal static class ScanDeviceFromTargetPatch
    {
        private const long ParameterIdAddress = 1074855937L;
        private const long ParameterIdAddressAlias = 1074855938L;

        /// <summary>
        /// Harmony binds __instance and the original arguments by name, and __result is the list
        /// the original returned. Its entries are edited in place; the list itself is never
        /// replaced.
        /// </summary>
        static void Postfix(object __instance, IDeviceObject rootDevice, int iType, ref LList<ScannedDevice> __result)
        {
            if (!Utilities.IsSelectedScanEnhanceTargetDevice())
            {
                return;
            }

            if (!(__instance is ScanDeviceFromTarget scanDeviceFromTarget))
            {
                return;
            }

            if (iType != DeviceTypeConstants.ETHERCAT_MASTER_DEVICE_TYPE
                || !EnableEnhancementOptionsHelper.ReadAliasFromADO0x12)
            {
                return;
            }

            // This is checked separately from iType, because iType only says what was requested,
            // not what rootDevice actually is.
            if (rootDevice == null || rootDevice.DeviceIdentification.Type != DeviceTypeConstants.ETHERCAT_MASTER_DEVICE_TYPE)
            {
                return;
            }

            // If the field does not hold an IOnlineDevice, the cast yields null and null is passed
            // on to ReadMemory unchanged.
            var onlineDevice = Utilities.GetScanControlPrivateFieldInfo(scanDeviceFromTarget, "_dev") as IOnlineDevice;

            var masterGuid = rootDevice.MetaObject.ObjectGuid;
            foreach (var device in __result)
            {
                ReadAliasAddressRegister(onlineDevice, masterGuid, device);
            }
        }

        /// <summary>
        /// Recursive. A device that is not a slave, or has no additional parameters, returns here
        /// without its subDevices being visited.
        /// </summary>
        private static void ReadAliasAddressRegister(IOnlineDevice onlineDevice, Guid masterGuid, ScannedDevice device)
        {
            if (device.iDeviceType != DeviceTypeConstants.ETHERCAT_SLAVE_DEVICE_TYPE
                || device.AdditionalParams == null
                || !device.AdditionalParams.Any())
            {
                return;
            }


            var paramAddress = device.AdditionalParams.Find(n => n.lParameterID == ParameterIdAddress);

            // For example, a stValue of "1001" becomes address 1001. Text that is not a number or
            // is above 65535 skips the read, but the children are still visited.
            if (paramAddress != null && ushort.TryParse(paramAddress.stValue, out ushort configuredAddress))
            {
                if (APEnvironment.ECATService.ReadMemory(onlineDevice, masterGuid, configuredAddress, true, false, 0x12, 4, out ushort numBytes, out byte[] ACData))
                {
                    // BitConverter uses machine byte order, so on little-endian hardware the bytes
                    // 05 00 00 00 give an alias of 5.
                    var alias = BitConverter.ToInt32(ACData, 0);
                    var paramAlias = device.AdditionalParams.Find(n => n.lParameterID == ParameterIdAddressAlias);
                    // Without an alias parameter, the value that was read is discarded.
                    if (paramAlias != null)
                    {
                        paramAlias.stValue = alias.ToString();
                    }
                }
            }

            foreach (var subDevice in device.subDevices)
            {
                ReadAliasAddressRegister(onlineDevice, masterGuid, subDevice);
            }
        }
    }
}
