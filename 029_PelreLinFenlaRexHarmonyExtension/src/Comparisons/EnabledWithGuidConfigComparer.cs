/*
 * Pairs an enabled target device with a disabled source device whose DeviceId and GuidConfig match
 * under the base comparer's rules.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons
{
    public class EnabledWithGuidConfigComparer : BaseWithGuidConfigComparer
    {
        public EnabledWithGuidConfigComparer()
            : base(ComparisonType)
        {
        }

        /// <summary>
        /// This static field is initialised before any instance constructor runs, so the base
        /// constructor call receives the combined DeviceId|GuidConfig flags.
        /// </summary>
        private static readonly ComparisonType ComparisonType = Comparisons.ComparisonType.DeviceId |
                                                                Comparisons.ComparisonType.GuidConfig;

        public override bool IsMatched(ScannedDeviceEx targetDevice,
            IList<ScannedDeviceEx> sourceDeviceList)
        {
            // A target that is itself Disabled is never matched.
            if (targetDevice.ComparisonResult.HasFlag(Result.Disabled))
            {
                return false;
            }

            // Unlike the base, this does not filter out sources without DeviceInfo first. A source
            // counts only if it passes the pairwise check and is flagged Disabled.
            return sourceDeviceList.Any(d =>
                IsMatched(d, targetDevice) && d.ComparisonResult.HasFlag(Result.Disabled));
        }
    }
}
