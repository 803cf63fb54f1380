/*
 * Sets up the alias-aware base comparer with one fixed combination of comparison flags: device ID,
 * hierarchy, index and alias address. Everything else about matching comes from the base class.
 */
using PELTELOR.ElreVia.DeviceScan;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;
using static PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons.ComparisonType;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons
{
    public class MatchedWithAliasComparer : BaseWithAliasComparer
    {
        private static readonly ComparisonType _comparisonType = DeviceId | Hierarchy | Index | AliasAddress;

        public MatchedWithAliasComparer() : base(_comparisonType)
        {
        }
    }
}
