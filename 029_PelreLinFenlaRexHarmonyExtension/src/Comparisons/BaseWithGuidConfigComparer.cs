/*
 * Decides whether a scanned target device matches a device in a source list, as the shared base of
 * the GUID-configuration comparers. The public IsMatched skips devices without DeviceInfo, then
 * runs the pairwise IsMatched for each source, which rejects any device flagged Added or Removed
 * before deferring to BaseComparison. Position equality is made of two checks, hierarchy and
 * index, and each one only counts when this comparer's ComparisonType carries the matching flag.
 */
using System.Collections.Generic;
using System.Linq;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons
{
    public abstract class BaseWithGuidConfigComparer : BaseComparison
    {
        protected BaseWithGuidConfigComparer(ComparisonType comparisonType)
            : base(comparisonType)
        {
        }

        /// <summary>
        /// Returns false at once for a target without DeviceInfo. Otherwise it returns true as soon
        /// as any source device that has DeviceInfo passes the pairwise check, with the source
        /// passed first.
        /// </summary>
        public override bool IsMatched(ScannedDeviceEx targetDevice,
            IList<ScannedDeviceEx> sourceDeviceList)
        {
            if (targetDevice.DeviceInfo == null)
            {
                return false;
            }

            return sourceDeviceList.Any(d =>
                d.DeviceInfo != null &&
                IsMatched(d, targetDevice));
        }


        /// <summary>
        /// Added and Removed devices are already settled results, so they are excluded from
        /// matching on either side before the base comparison runs.
        /// </summary>
        protected override bool IsMatched(ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice)
        {
            if (sourceDevice == null ||
                sourceDevice.ComparisonResult.HasFlag(Result.Added) ||
                sourceDevice.ComparisonResult.HasFlag(Result.Removed))
            {
                return false;
            }

            if (targetDevice == null ||
                targetDevice.ComparisonResult.HasFlag(Result.Added) ||
                targetDevice.ComparisonResult.HasFlag(Result.Removed))
            {
                return false;
            }

            return base.IsMatched(sourceDevice, targetDevice);
        }

        protected override bool IsIndexSame(ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice)
        {
            if (sourceDevice == null)
            {
                return false;
            }
            if (targetDevice == null)
            {
                return false;
            }

            // Within ScannedDeviceBuilder.Rebuild, iIndex is the device's position in its rebuilt
            // sibling list, so this compares sibling positions.
            return sourceDevice.iIndex.Equals(targetDevice.iIndex);
        }

        protected override bool IsPositionSame(ComparisonType comparisonType, ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice)
        {
            if (sourceDevice == null || targetDevice == null)
            {
                return false;
            }

            var sourceDeviceInfo = sourceDevice.DeviceInfo; 
            var targetDeviceInfo = targetDevice.DeviceInfo;
            if (sourceDeviceInfo == null || targetDeviceInfo == null)
            {
                return false;
            }

            bool isHierarchySame = IsHierarchySame(sourceDevice, targetDevice);

            bool isIndexSame = IsIndexSame(sourceDevice, targetDevice);

            // The flags are read from this comparer's own ComparisonType. With Hierarchy|Index
            // both checks must pass; with only Hierarchy, a device at index 3 still matches one at
            // index 1 if the hierarchy agrees.
            if (!isHierarchySame && (ComparisonType & Comparisons.ComparisonType.Hierarchy) == Comparisons.ComparisonType.Hierarchy)
            {
                return false;
            }

            if (!isIndexSame && (ComparisonType & Comparisons.ComparisonType.Index) == Comparisons.ComparisonType.Index)
            {
                return false;
            }
            return true;
        }
    }
}
