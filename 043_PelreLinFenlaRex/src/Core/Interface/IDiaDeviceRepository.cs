using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// DIADeviceRepository Rule Interface
    /// </summary>
    public interface IDiaDeviceRepository
    {
        /// <summary>
        /// Get device description
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="moduleId"></param>
        /// <param name="devProperty"></param>
        /// <returns></returns>
        bool GetDeviceProperty(Int32 type, string id, string version, string moduleId,
            out IDiaDeviceProperty devProperty);

        /// <summary>
        /// Get device description
        /// </summary>
        /// <param name="deviceId">device id</param>
        /// <param name="devProperty">device property</param>
        /// <returns></returns>
        bool GetDeviceProperty(IDeviceIdentification deviceId, out IDiaDeviceProperty devProperty);

        /// <summary>
        /// Get device description
        /// </summary>
        /// <param name="deviceId">device id</param>
        /// <param name="bCheckVersion">if check version</param>
        /// <param name="devProperty">device property</param>
        /// <returns></returns>
        bool GetDeviceProperty(IDeviceIdentification deviceId, bool bCheckVersion, out IDiaDeviceProperty devProperty);

        /// <summary>
        /// Get fieldbus adapter description
        /// </summary>
        /// <param name="controllerId"></param>
        /// <param name="fieldbusType"></param>
        /// <param name="nodeRole"></param>
        /// <param name="bCheckInstalled"></param>
        /// <param name="adapterProperty"></param>
        /// <returns></returns>
        bool GetControllerAdapterProperty(IDeviceIdentification controllerId, FBusType fieldbusType,
            FieldbusNodeRole nodeRole, bool bCheckInstalled, out IDiaFieldbusAdapterProperty adapterProperty);

        /// <summary>
        /// Get fieldbus adapter descriptions
        /// </summary>
        /// <param name="controllerId"></param>
        /// <param name="fieldbusType"></param>
        /// <param name="nodeRole"></param>
        /// <param name="bCheckInstalled"></param>
        /// <param name="adapterProperties"></param>
        /// <returns></returns>
        bool GetControllerAdapterProperties(IDeviceIdentification controllerId, FBusType fieldbusType,
            FieldbusNodeRole nodeRole, bool bCheckInstalled,
            out IList<IDiaFieldbusAdapterProperty> adapterProperties);

        /// <summary>
        /// Get fieldbus adapter description
        /// </summary>
        /// <param name="controllerId"></param>
        /// <param name="adapterId"></param>
        /// <param name="bCheckInstalled"></param>
        /// <param name="bCheckVersion"></param>
        /// <param name="adapterProperty"></param>
        /// <returns></returns>
        bool GetAdapterProperty(IDeviceIdentification controllerId, IDeviceIdentification adapterId,
            bool bCheckInstalled, bool bCheckVersion, out IDiaFieldbusAdapterProperty adapterProperty);

        /// <summary>
        /// Get fieldbus adapter description
        /// </summary>
        /// <param name="adapterId"></param>
        /// <param name="bCheckVersion"></param>
        /// <param name="adapterProperty"></param>
        /// <returns></returns>
        bool GetAdapterProperty(IDeviceIdentification adapterId, bool bCheckVersion,
            out IDiaFieldbusAdapterProperty adapterProperty);

        /// <summary>
        /// Get compatible fieldbus adapter description.
        /// </summary>
        /// <param name="adapterId">input adapter id.</param>
        /// <param name="adapterProperty">output adapter description.</param>
        /// <returns>true if there is right adapter.</returns>
        bool GetCompatibleAdapterProperty(IDeviceIdentification adapterId, out IDiaFieldbusAdapterProperty adapterProperty);

        /// <summary>
        /// Supported fieldbus type
        /// </summary>
        FBusType SupportedFieldbusType { get; }
    }


    /// <summary>
    /// DIA device repository interface
    /// </summary>
    public interface IDiaDeviceRepository2 : IDiaDeviceRepository
    {
        /// <summary>
        /// Create unknown device id
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="version"></param>
        /// <param name="moduleId"></param>
        /// <param name="deviceCategory"></param>
        /// <returns></returns>
        IDiaDeviceIdentification CreateUnknownDeviceId(int type, string id, string version, string moduleId,
            DeviceCategory deviceCategory);

        /// <summary>
        /// Create unknown device id
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="deviceCategory"></param>
        /// <returns></returns>
        IDiaDeviceIdentification CreateUnknownDeviceId(IDeviceIdentification deviceId,
            DeviceCategory deviceCategory);

        /// <summary>
        /// Get sorted version devices
        /// </summary>
        /// <param name="filter"></param>
        IList<IList<IDiaDeviceProperty>> GetSortedVersionDevices(Predicate<IDiaDeviceProperty> filter);

        /// <summary>
        /// Get all devices
        /// </summary>
        /// <param name="filter"></param>
        /// <returns></returns>
        IList<IDiaDeviceProperty> GetAllDevices(Predicate<IDiaDeviceProperty> filter);

        /// <summary>
        /// Show DeviceRepository wizard
        /// </summary>
        void ShowDeviceRepoWizard();

        /// <summary>
        /// Get latest device description
        /// </summary>
        /// <param name="type"></param>
        /// <param name="id"></param>
        /// <param name="devProperty"></param>
        /// <returns></returns>
        bool GetLatestDeviceProperty(Int32 type, string id, out IDiaDeviceProperty devProperty);

        /// <summary>
        /// Get fieldbus adapter description
        /// </summary>
        /// <param name="controllerId"></param>
        /// <param name="fieldbusType"></param>
        /// <param name="nodeRole"></param>
        /// <param name="bCheckInstalled"></param>
        /// <param name="refDeviceId"></param>
        /// <param name="adapterProperty"></param>
        /// <returns></returns>
        bool GetControllerAdapterProperty(IDeviceIdentification controllerId, FBusType fieldbusType,
            FieldbusNodeRole nodeRole, bool bCheckInstalled, IDeviceIdentification refDeviceId,
            out IDiaFieldbusAdapterProperty adapterProperty);

        /// <summary>
        /// Get all adapters.
        /// </summary>
        /// <returns></returns>
        IList<IDiaFieldbusAdapterProperty2> GetAllAdapters();

        /// <summary>
        /// Get device property by product name
        /// </summary>
        /// <param name="productName">product name of device</param>
        /// <param name="devProperty">found device property</param>
        /// <returns>result</returns>
        bool GetDeviceProperty(string productName, out IDiaDeviceProperty devProperty);

        /// <summary>
        /// Check if the device is compatiable with FenlaRex
        /// </summary>
        /// <param name="deviceId">device id</param>
        /// <returns>true if compatiable</returns>
        bool IsCompatibleDevice(IDeviceIdentification deviceId);
    }
}
