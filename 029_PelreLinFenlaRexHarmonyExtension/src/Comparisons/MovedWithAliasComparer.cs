/*
 * Compares devices by alias address and device ID only, and offers IsMatchedWithoutPair to test
 * that match without leaving changes on the devices.
 */
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using static PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons.ComparisonType;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons
{
    public class MovedWithAliasComparer : BaseWithAliasComparer
    {
        private static readonly ComparisonType _comparisonType = AliasAddress | DeviceId;

        public MovedWithAliasComparer() : base(_comparisonType)
        {
        }

        public bool IsMatchedWithoutPair(ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice)
        {
            if (sourceDevice == null || targetDevice == null)
            {
                return false;
            }

            // Both MatchedGuid values are saved before the comparison and written back in the
            // finally block. Whatever IsMatched does to them is undone, even when it throws, so
            // callers can probe a pair without recording it.
            var matchedGuid = sourceDevice.DeviceInfo.MatchedGuid;
            var matchedGuid1 = targetDevice.DeviceInfo.MatchedGuid;

            try
            {
                return IsMatched(sourceDevice, targetDevice);
            }
            finally
            {
                sourceDevice.DeviceInfo.MatchedGuid = matchedGuid;
                targetDevice.DeviceInfo.MatchedGuid = matchedGuid1;
            }
        }
    }
}
