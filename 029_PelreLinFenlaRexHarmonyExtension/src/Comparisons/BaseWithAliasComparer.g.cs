#pragma warning disable CS1591
#pragma warning disable CS1570
#pragma warning disable CS1572
#pragma warning disable CS1587
#pragma warning disable CS0105

using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using System;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons
{
    /// <summary>
    /// BaseWithAliasComparer
    /// </summary>
    public abstract class BaseWithAliasComparer : BaseComparison
    {
        protected BaseWithAliasComparer(ComparisonType comparisonType)
            : base(comparisonType)
        {
        }

        protected override bool IsMatched(ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice)
        {
            if (sourceDevice == null || targetDevice == null) { return false; }

            if ((this.IsEnableAlias(sourceDevice) == false) ||
                (this.IsEnableAlias(targetDevice) == false)) { return false; }

            if (sourceDevice.FixedDevice || targetDevice.FixedDevice) { return false; }

            return base.IsMatched(sourceDevice, targetDevice);
        }

        protected bool IsEnableAlias(ScannedDeviceEx device)
        {
            if (device == null) { throw new ArgumentNullException(nameof(device)); }

            if (device.TryGetAlias(out int _) == false) { return false; }
            return device.IsEnableAliasOrDefault();
        }
    }
}
