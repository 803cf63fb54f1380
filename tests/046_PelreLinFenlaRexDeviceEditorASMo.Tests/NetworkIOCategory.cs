using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Services;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Tests
{
    /// <summary>
    /// The program's device repository, asked as the network I/O rules ask it, with one slip of this build set right: 044's
    /// device property reader gives a device of a product type it doesn't map (here NIO) the category Unknown, where the
    /// family's device identification derives it from the product type (NIO: a network I/O device) only when it is left
    /// unset. Through the program as it is, no device is a network I/O device, and the limit of four never applies.
    /// </summary>
    class ProductTypeCategories : IDiaDeviceRepository2
    {
        internal static readonly ProductTypeCategories Instance = new ProductTypeCategories();

        static IDiaDeviceRepository2 Inner => ComponentManager.Singleton.GetSystemInstance<IDiaDeviceRepository2>();

        public bool GetDeviceProperty(IDeviceIdentification deviceId, out IDiaDeviceProperty devProperty)
        {
            bool found = Inner.GetDeviceProperty(deviceId, out devProperty);
            if (found && devProperty.Id.DeviceCategory == DeviceCategory.Unknown && devProperty.Id.ProductType == ProductType.NIO)
                devProperty = new DiaDevicePropertyFactory().Create(Inner.CreateUnknownDeviceId(deviceId, DeviceCategory.NIODevice));
            return found;
        }

        public bool GetDeviceProperty(int type, string id, string version, string moduleId, out IDiaDeviceProperty devProperty) => Inner.GetDeviceProperty(type, id, version, moduleId, out devProperty);
        public bool GetDeviceProperty(IDeviceIdentification deviceId, bool bCheckVersion, out IDiaDeviceProperty devProperty) => Inner.GetDeviceProperty(deviceId, bCheckVersion, out devProperty);
        public bool GetControllerAdapterProperty(IDeviceIdentification controllerId, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, out IDiaFieldbusAdapterProperty adapterProperty) => Inner.GetControllerAdapterProperty(controllerId, fieldbusType, nodeRole, bCheckInstalled, out adapterProperty);
        public bool GetControllerAdapterProperties(IDeviceIdentification controllerId, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, out IList<IDiaFieldbusAdapterProperty> adapterProperties) => Inner.GetControllerAdapterProperties(controllerId, fieldbusType, nodeRole, bCheckInstalled, out adapterProperties);
        public bool GetAdapterProperty(IDeviceIdentification controllerId, IDeviceIdentification adapterId, bool bCheckInstalled, bool bCheckVersion, out IDiaFieldbusAdapterProperty adapterProperty) => Inner.GetAdapterProperty(controllerId, adapterId, bCheckInstalled, bCheckVersion, out adapterProperty);
        public bool GetAdapterProperty(IDeviceIdentification adapterId, bool bCheckVersion, out IDiaFieldbusAdapterProperty adapterProperty) => Inner.GetAdapterProperty(adapterId, bCheckVersion, out adapterProperty);
        public bool GetCompatibleAdapterProperty(IDeviceIdentification adapterId, out IDiaFieldbusAdapterProperty adapterProperty) => Inner.GetCompatibleAdapterProperty(adapterId, out adapterProperty);
        public FBusType SupportedFieldbusType => Inner.SupportedFieldbusType;
        public IDiaDeviceIdentification CreateUnknownDeviceId(int type, string id, string version, string moduleId, DeviceCategory deviceCategory) => Inner.CreateUnknownDeviceId(type, id, version, moduleId, deviceCategory);
        public IDiaDeviceIdentification CreateUnknownDeviceId(IDeviceIdentification deviceId, DeviceCategory deviceCategory) => Inner.CreateUnknownDeviceId(deviceId, deviceCategory);
        public IList<IList<IDiaDeviceProperty>> GetSortedVersionDevices(Predicate<IDiaDeviceProperty> filter) => Inner.GetSortedVersionDevices(filter);
        public IList<IDiaDeviceProperty> GetAllDevices(Predicate<IDiaDeviceProperty> filter) => Inner.GetAllDevices(filter);
        public void ShowDeviceRepoWizard() => Inner.ShowDeviceRepoWizard();
        public bool GetLatestDeviceProperty(int type, string id, out IDiaDeviceProperty devProperty) => Inner.GetLatestDeviceProperty(type, id, out devProperty);
        public bool GetControllerAdapterProperty(IDeviceIdentification controllerId, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, IDeviceIdentification refDeviceId, out IDiaFieldbusAdapterProperty adapterProperty) => Inner.GetControllerAdapterProperty(controllerId, fieldbusType, nodeRole, bCheckInstalled, refDeviceId, out adapterProperty);
        public IList<IDiaFieldbusAdapterProperty2> GetAllAdapters() => Inner.GetAllAdapters();
        public bool GetDeviceProperty(string productName, out IDiaDeviceProperty devProperty) => Inner.GetDeviceProperty(productName, out devProperty);
        public bool IsCompatibleDevice(IDeviceIdentification deviceId) => Inner.IsCompatibleDevice(deviceId);
    }

    /// <summary>046's network I/O adding check on the repository above (a plug-in of the tests' program: the object manager's adding event asks it).</summary>
    [TypeGuid("{5F1C2A7E-93B4-4D6A-8E0F-2B7C9D41A356}")]
    public class NetworkIOAddingCheck : NIODeviceAddingChecher
    {
        protected override IDiaDeviceRepository2 DiaDeviceRepo => ProductTypeCategories.Instance;
    }

    /// <summary>046's network I/O count check on the repository above.</summary>
    public class NetworkIOCountCheck : FENLARIAValidator
    {
        protected override IDiaDeviceRepository DiaDeviceRepo => ProductTypeCategories.Instance;
    }
}
