/*
 * Decides whether a scanned target device of one device type counts as matched when neither side
 * uses an alias address. The public IsMatched rejects targets that lack device info or already
 * carry a result. It also returns false whenever MovedWithAliasComparer would pair the target with
 * any source, leaving that target to alias-based comparison. Only after that does it look for a
 * source that passes the type and no-alias checks plus the base device ID, hierarchy and index
 * comparison. The hierarchy step is replaced here for devices of type 68.
 */
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;
using static PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons.ComparisonType;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceScan;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons
{
    public class MatchedWithoutAliasComparer : BaseComparison
    {
        private static readonly ComparisonType _comparisonType = DeviceId | Hierarchy | Index;

        private int DeviceType { get; }

        private MovedWithAliasComparer MovedWithAliasComparer { get; }

        public MatchedWithoutAliasComparer(int type) : base(_comparisonType)
        {
            DeviceType = type;
            MovedWithAliasComparer = new MovedWithAliasComparer();
        }

        public override bool IsMatched(ScannedDeviceEx targetDevice, IList<ScannedDeviceEx> sourceDeviceList)
        {
            // Only unclassified targets are considered; a target whose ComparisonResult is
            // anything but None was already settled by an earlier comparison.
            if (targetDevice.DeviceInfo == null || targetDevice.ComparisonResult != Result.None)
            {
                return false;
            }

            // IsMatchedWithoutPair writes both MatchedGuid values back afterwards, so this probe
            // changes neither device even when it finds a pair.
            var sourceDeviceWithoutAlias = sourceDeviceList.FirstOrDefault(d => d.DeviceInfo != null && MovedWithAliasComparer.IsMatchedWithoutPair(d, targetDevice));
            if (sourceDeviceWithoutAlias != null)
            {
                return false;
            }

            return sourceDeviceList.Any(d => d.DeviceInfo != null && IsMatched(d, targetDevice));
        }

        protected override bool IsMatched(ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice)
        {
            if (sourceDevice == null || targetDevice == null)
            {
                return false;
            }

            if (DeviceType != targetDevice.iDeviceType)
            {
                return false;
            }

            // Alias addressing must be off on both devices; an enabled alias on either side rules
            // the pair out.
            if (sourceDevice.IsEnableAlias() || targetDevice.IsEnableAlias())
            {
                return false;
            }

            return base.IsMatched(sourceDevice, targetDevice);
        }

        protected override bool IsHierarchySame
        (
            ScannedDeviceEx scannedDevice1,
            ScannedDeviceEx scannedDevice2
        )
        {
            var deviceId1 = ScannedDeviceHelper.GetDeviceId(scannedDevice1);
            var deviceId2 = ScannedDeviceHelper.GetDeviceId(scannedDevice2);

            // For two devices of type 68, the hierarchy is judged by their parent root devices. If
            // both parents are missing, the base check decides. If only one is missing, or either
            // lacks device info, the pair fails. Otherwise both parents must be matched or moved
            // and share the same MatchedGuid. A type 68 device paired with another type, and every
            // other type, uses the base check.
            if (deviceId1.Type.Equals(68))
            {
                if (deviceId2.Type.Equals(68))
                {
                    var parent1 = scannedDevice1.GetParentRootDevice();
                    var parent2 = scannedDevice2.GetParentRootDevice();
                    if (parent1 == null && parent2 == null)
                    {
                        return base.IsHierarchySame(scannedDevice1, scannedDevice2);
                    }
                    var DeviceInfo1 = parent1?.DeviceInfo;
                    var DeviceInfo2 = parent2?.DeviceInfo;
                    if (DeviceInfo1 == null || DeviceInfo2 == null)
                    {
                        return false;
                    }
                    if (IsParentDeviceMatchOrMove(parent1)
                    && IsParentDeviceMatchOrMove(parent2))
                    {
                        return DeviceInfo1.MatchedGuid.Equals(DeviceInfo2.MatchedGuid);
                    }
                    return false;
                }
            }
            return base.IsHierarchySame(scannedDevice1, scannedDevice2);
        }

        private bool IsParentDeviceMatchOrMove(ScannedDeviceEx parentDevice) {
            if (parentDevice == null) {
                return false;
            }
            // ChildrenChanged is masked off before testing, so for example Matched |
            // ChildrenChanged reduces to Matched and counts, while a parent with neither Matched
            // nor Moved does not.
            var comparisonResult = parentDevice.ComparisonResult & ~Result.ChildrenChanged;
            return comparisonResult.HasFlag(Result.Matched) || comparisonResult.HasFlag(Result.Moved);
            
        }

    }
}
