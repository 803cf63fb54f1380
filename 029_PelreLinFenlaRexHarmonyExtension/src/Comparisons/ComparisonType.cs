/*
 * Flags naming what a scanned-device comparison checks. Each value is its own bit, so checks
 * combine, e.g. AliasAddress | Index = 9.
 */
namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons
{
    [System.Flags]
    public enum ComparisonType
    {
        None = 0,

        /// <summary>
        /// 别名地址
        /// </summary>
        AliasAddress = 1,

        DeviceId = 2,

        Hierarchy = 4,

        Index = 8,

        GuidConfig = 16,

        CompareDisabledResult = 32
    }
}
