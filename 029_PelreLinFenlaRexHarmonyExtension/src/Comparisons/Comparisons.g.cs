#pragma warning disable CS1591
#pragma warning disable CS1570
#pragma warning disable CS1572
#pragma warning disable CS1587
#pragma warning disable CS0105

using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons
{
    /// <summary>
    /// 比較無別名且預備GUID板卡
    /// </summary>
    public class DisabledWithGuidConfigComparer : BaseWithGuidConfigComparer
    {
        private static readonly ComparisonType _comparisonType =
            ComparisonType.DeviceId | ComparisonType.GuidConfig;


        /// <summary>預設建構子</summary>
        public DisabledWithGuidConfigComparer()
            : base(_comparisonType)
        {
        }


        public override bool IsMatched(Common.ScannedDeviceEx targetDevice, IList<Common.ScannedDeviceEx> sourceDeviceList)
        {
            if (!targetDevice.ComparisonResult.HasFlag(Result.Disabled)) { return false; }
            return sourceDeviceList.Any(d => IsMatched(d, targetDevice) && !d.ComparisonResult.HasFlag(Result.Disabled));
        }
    }


    /// <summary>
    /// 比較位置存在且預備GUID板卡
    /// </summary>
    public class MatchedWithGuidConfigComparer : BaseWithGuidConfigComparer
    {
        private static readonly ComparisonType _comparisonType =
            ComparisonType.DeviceId |
            ComparisonType.Hierarchy |
            ComparisonType.Index |
            ComparisonType.GuidConfig |
            ComparisonType.CompareDisabledResult;


        /// <summary>預設建構子</summary>
        public MatchedWithGuidConfigComparer()
            : base(_comparisonType)
        {
        }
    }


    /// <summary>
    /// 比較位移且預備GUID板卡
    /// </summary>
    public class MovedWithGuidConfigComparer : BaseWithGuidConfigComparer
    {
        /// <summary>比較類型</summary>
        protected static readonly ComparisonType _comparisonType =
            ComparisonType.DeviceId |
            ComparisonType.GuidConfig |
            ComparisonType.CompareDisabledResult;


        /// <summary>預設建構子</summary>
        public MovedWithGuidConfigComparer()
            : base(_comparisonType)
        {
        }
    }
}
