/*
 * Extends the scan control with its scanned and filtered device lists and with name handling.
 * CreateUniqueDeviceNameEx gives a device a name that is unique against a list of names, and that
 * list can be filled by CollectNames.
 */
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.Utilities;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch.Interfaces
{
    public interface IScanControlEx
    {
        /// <summary>
        /// 扫描的设备
        /// </summary>
        LList<ScannedDevice> ConfigDevices { get; }

        /// <summary>
        /// 过滤后的设备
        /// </summary>
        LList<ScannedDevice> FilteredDevices { get; }

        /// <summary>
        /// 修改自CreateUniqueDeviceName，允许重命名
        /// </summary>
        /// <param name="deviceToChange">设备</param>
        /// <param name="liNames">名称LIST</param>
        bool CreateUniqueDeviceNameEx(IScannedDevice deviceToChange, LList<string> liNames);

        void CollectNames(LList<ScannedDevice> devices, ScannedDevice deviceToIgnore, LList<string> liNames);
    }
}
