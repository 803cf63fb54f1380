#pragma warning disable CS1591
#pragma warning disable CS1570
#pragma warning disable CS1572
#pragma warning disable CS1587
#pragma warning disable CS0105

using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Common;
using PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces;
using PELTELOR.ElreVia.Core.Device;
using System;
using System.Collections.Generic;
using System.Linq;


namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Comparisons
{
    /// <summary>
    /// 比對
    /// </summary>
    public abstract class BaseComparison
    {
        /// <summary>
        /// 比對
        /// </summary>
        /// <param name="comparisonType">比對類型</param>
        protected BaseComparison(ComparisonType comparisonType)
        {
            this.ComparisonType = comparisonType;
        }


        /// <summary>
        /// 比對類型
        /// </summary>
        protected ComparisonType ComparisonType { get; }

        /// <summary>
        /// 檢查目標設備是否與設備列表中的任何設備符合
        /// </summary>
        /// <param name="targetDevice">目標設備</param>
        /// <param name="sourceDeviceList">設備列表</param>
        /// <returns>如果目標設備與設備列表中的任何設備符合，則返回 true，否則返回 false</returns>
        public virtual bool IsMatched(ScannedDeviceEx targetDevice, IList<ScannedDeviceEx> sourceDeviceList)
        {

            if (targetDevice.DeviceInfo == null || targetDevice.ComparisonResult != Result.NotFound) { return false; }

            return sourceDeviceList.Any(d => d.DeviceInfo != null && IsMatched(d, targetDevice));
        }


        /// <summary>
        /// 來源與目標設備之間是否匹配
        /// </summary>
        /// <param name="sourceDevice">來源設備</param>
        /// <param name="targetDevice">目標設備</param>
        /// <returns>如果來源設備與目標設備匹配，則返回 true，反之則返回 false。</returns>
        protected virtual bool IsMatched(ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice)
        {
            if (sourceDevice == null || targetDevice == null) { return false; }

            if ((sourceDevice.ComparisonResult != Result.NotFound) &&
                ((this.ComparisonType & ComparisonType.CompareDisabledResult) != ComparisonType.CompareDisabledResult ||
                    !sourceDevice.ComparisonResult.HasFlag(Result.Disabled)))
            {
                return false;
            }

            if ((this.ComparisonType & ComparisonType.DeviceId) == ComparisonType.DeviceId && (IsDeviceSame(sourceDevice, targetDevice) == false))
            {
                return false;
            }

            if ((this.ComparisonType & ComparisonType.GuidConfig) == ComparisonType.GuidConfig && (IsGuidConfigSame(sourceDevice, targetDevice) == false))
            {
                return false;
            }

            var sourceDeviceInfo = sourceDevice.DeviceInfo;
            var targetDeviceInfo = targetDevice.DeviceInfo;
            if (sourceDeviceInfo == null || targetDeviceInfo == null) { return false; }

            if (sourceDevice.FixedDevice && targetDevice.FixedDevice)
            {
                if (IsParentDevicesPaired(sourceDevice.GetParentRootDevice()?.DeviceInfo, targetDevice.GetParentRootDevice()?.DeviceInfo))
                {
                    return ReturnPairResult(sourceDevice, targetDevice, sourceDeviceInfo, targetDeviceInfo);
                }
                else if (sourceDevice.ParentScannedDevice == null && targetDevice.ParentScannedDevice == null)
                {
                    return ReturnPairResult(sourceDevice, targetDevice, sourceDeviceInfo, targetDeviceInfo);
                }
                else { return false; }
            }

            if ((this.ComparisonType & ComparisonType.AliasAddress) == ComparisonType.AliasAddress &&
                (IsSameAliasAddress(sourceDevice, targetDevice, sourceDeviceInfo, targetDeviceInfo) == false))
            {
                return false;
            }

            if (!IsPositionSame(this.ComparisonType, sourceDevice, targetDevice)) { return false; }

            return ReturnPairResult(sourceDevice, targetDevice, sourceDeviceInfo, targetDeviceInfo);
        }


        protected virtual bool IsPositionSame(ComparisonType comparisonType, ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice)
        {
            if (sourceDevice == null || targetDevice == null) { return false; }

            if ((this.ComparisonType & ComparisonType.Hierarchy) == ComparisonType.Hierarchy &&
                (IsHierarchySame(sourceDevice, targetDevice) == false))
            {
                return false;
            }

            if ((this.ComparisonType & ComparisonType.Index) == ComparisonType.Index &&
                (IsIndexSame(sourceDevice, targetDevice) == false))
            {
                return false;
            }


            return true;
        }
        private bool ReturnPairResult(ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice, IScannedDeviceInfo sourceDeviceInfo, IScannedDeviceInfo targetDeviceInfo)
        {
            if (sourceDeviceInfo.MatchedGuid.Equals(Guid.Empty))
            {
                if (targetDeviceInfo.MatchedGuid.Equals(Guid.Empty))
                {
                    Guid guid = sourceDevice.guidConfig == Guid.Empty ? targetDevice.guidConfig : sourceDevice.guidConfig;
                    if (guid.Equals(Guid.Empty)) { guid = Guid.NewGuid(); }
                    sourceDeviceInfo.MatchedGuid = guid;
                    targetDeviceInfo.MatchedGuid = guid;
                    return true;
                }
            }

            return sourceDeviceInfo.MatchedGuid.Equals(targetDeviceInfo.MatchedGuid);
        }


        /// <summary>
        /// 來源與目標設備之間的別名位置是否相同
        /// </summary>
        /// <param name="sourceDevice">來源設備</param>
        /// <param name="targetDevice">目標設備</param>
        /// <param name="sourceDeviceInfo">來源設備資訊</param>
        /// <param name="targetDeviceInfo">目標設備資訊</param>
        /// <returns>如果設備別名位置匹配，則返回 true，反之則返回 false</returns>
        protected bool IsSameAliasAddress(ScannedDeviceEx sourceDevice,
            ScannedDeviceEx targetDevice, IScannedDeviceInfo sourceDeviceInfo, IScannedDeviceInfo targetDeviceInfo)
        {
            if ((sourceDevice == null) ||
                (targetDevice == null) ||
                (sourceDeviceInfo == null) ||
                (targetDeviceInfo == null)) { return false; }

            if (sourceDevice.IsEnableAliasOrDefault() == false ||
                targetDevice.IsEnableAliasOrDefault() == false)
            {
                return false;
            }

            if (string.IsNullOrWhiteSpace(sourceDeviceInfo.AliasAddress) ||
                (string.IsNullOrWhiteSpace(targetDeviceInfo.AliasAddress)))
            {
                return false;
            }

            return sourceDeviceInfo.AliasAddress.Equals(targetDeviceInfo.AliasAddress);
        }

        /// <summary>
        /// 來源與目標設備之間的裝置類型是否相同
        /// </summary>
        /// <param name="scannedDevice1">掃描設備 1</param>
        /// <param name="scannedDevice2">掃描設備 2</param>
        /// <returns>如果設備識別相同，則返回 true，反之則返回 false</returns>
        protected bool IsDeviceSame(
            ScannedDeviceEx scannedDevice1, ScannedDeviceEx scannedDevice2)
        {
            if (scannedDevice1 == null || scannedDevice2 == null) { return false; }

            IDeviceIdentification dev1 = ScannedDeviceHelper.GetDeviceId(scannedDevice1);
            IDeviceIdentification dev2 = ScannedDeviceHelper.GetDeviceId(scannedDevice2);

            if (string.Equals(dev1.Id, dev2.Id, StringComparison.OrdinalIgnoreCase) == false) { return false; }

            if (dev1.Type.Equals(dev2.Type) == false) { return false; }

            return true;
        }

        /// <summary>
        /// 設備在設備層次結構中是否相同
        /// </summary>
        /// <param name="scannedDevice1">掃描設備 1</param>
        /// <param name="scannedDevice2">掃描設備 2</param>
        /// <returns>如果設備在設備層次結構中是相同的，則返回 true，反之則返回 false</returns>
        protected virtual bool IsHierarchySame(ScannedDeviceEx scannedDevice1, ScannedDeviceEx scannedDevice2)
        {
            var info1 = scannedDevice1?.DeviceInfo;
            var info2 = scannedDevice2?.DeviceInfo;
            if (info1 == null || info2 == null) { return false; }

            if (info1.ExplicitConnectorID.Equals(info2.ExplicitConnectorID) == false) { return false; }

            var parentInfo1 = scannedDevice1.GetParentRootDevice()?.DeviceInfo;
            var parentInfo2 = scannedDevice2.GetParentRootDevice()?.DeviceInfo;

            if (IsParentDevicesPaired(parentInfo1, parentInfo2))
            {
                return true;
            }
            else if ((this.ComparisonType & ComparisonType.AliasAddress) != ComparisonType.AliasAddress)
            {
                if (parentInfo1 != null && parentInfo2 != null) { return false; }
            }

            if (info1.HierarchyInfo.HierarchyIndex.SequenceEqual(info2.HierarchyInfo.HierarchyIndex) == false) { return false; }

            if (info1.ExplicitConnectorID.Equals(info2.ExplicitConnectorID) == false) { return false; }

            return true;
        }

        protected bool IsParentDevicesPaired(IScannedDeviceInfo parentDeviceInfo1, IScannedDeviceInfo parentDeviceInfo2)
        {
            if (parentDeviceInfo1 == null || parentDeviceInfo2 == null) { return false; }
            return (parentDeviceInfo1.MatchedGuid.Equals(Guid.Empty) == false) &&
                parentDeviceInfo1.MatchedGuid.Equals(parentDeviceInfo2.MatchedGuid);
        }


        /// <summary>
        /// 設備的啟用索引是否相同
        /// </summary>
        /// <param name="sourceDevice">來源設備</param>
        /// <param name="targetDevice">目標設備</param>
        /// <returns>如果啟用索引相同，則返回 true，反之則返回 false</returns>
        protected virtual bool IsIndexSame(ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice)
        {
            if (sourceDevice == null || targetDevice == null) { return false; }

            var deviceInfo1 = sourceDevice.DeviceInfo;
            var deviceInfo2 = targetDevice.DeviceInfo;
            if (deviceInfo1.EnabledIndex.Equals(deviceInfo2.EnabledIndex) == false) { return false; }

            return true;
        }

        /// <summary>
        /// 設置的映射是否相同
        /// </summary>
        /// <param name="sourceDevice">來源設備</param>
        /// <param name="targetDevice">目標設備</param>
        /// <returns>如果設置的映射相同，則返回 true，反之則返回 false</returns>
        private bool IsGuidConfigSame(ScannedDeviceEx sourceDevice, ScannedDeviceEx targetDevice)
        {
            return !(targetDevice.guidConfig.Equals(Guid.Empty)) && sourceDevice.guidConfig.Equals(targetDevice.guidConfig);
        }
    }
}
