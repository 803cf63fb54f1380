/*
 * Declares a disposable provider of device properties. It exposes built-in devices and one
 * supported fieldbus type, loads all devices and adapters, adds or removes device entries, and
 * saves.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.Core
{
    /// <summary>
    /// 设备属性提供者(即没有Repo之前使用)
    /// </summary>
    /// <remarks>不提供任何数据接口，需要Repo维护一份数据缓存</remarks>
    public interface IDevicePropertyProvider : IDisposable
    {
        IList<IDiaDeviceProperty> BuiltInDevices { get; }
        FBusType SupportedFieldbusType { get; }

        /// <summary>
        /// Returns a success flag; the device and adapter lists come back only through the out
        /// parameters.
        /// </summary>
        bool Load(out IList<IDiaDeviceProperty> allDevices, out IList<IDiaFieldbusAdapterProperty2> allAdapters);
        bool AddDevice2Repo(IDeviceDescription deviceDesc);
        bool RemoveDeviceInfo(IDeviceIdentification deviceId);
        void Save();
    }
}
