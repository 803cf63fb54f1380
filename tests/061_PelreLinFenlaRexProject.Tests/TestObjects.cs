using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LibManObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Project.Tests
{
    // The test's own plug-ins for parts the test does not load: the ST implementation factory, the device properties,
    // config data and library loader that a new project is made of.

    /// <summary>Knows no device properties (so the wizard shows its default picture).</summary>
    [TypeGuid("{5B0E7C1A-6F3D-4A2B-9C8E-1D7F3A5B2C62}")]
    public class TestDiaDeviceRepository : IDiaDeviceRepository2
    {
        public bool GetDeviceProperty(IDeviceIdentification deviceId, out IDiaDeviceProperty devProperty) { devProperty = null; return false; }
        public bool GetDeviceProperty(int type, string id, string version, string moduleId, out IDiaDeviceProperty devProperty) => throw new NotSupportedException();
        public bool GetDeviceProperty(IDeviceIdentification deviceId, bool bCheckVersion, out IDiaDeviceProperty devProperty) => throw new NotSupportedException();
        public bool GetDeviceProperty(string productName, out IDiaDeviceProperty devProperty) => throw new NotSupportedException();
        public bool GetControllerAdapterProperty(IDeviceIdentification controllerId, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, out IDiaFieldbusAdapterProperty adapterProperty) => throw new NotSupportedException();
        public bool GetControllerAdapterProperty(IDeviceIdentification controllerId, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, IDeviceIdentification refDeviceId, out IDiaFieldbusAdapterProperty adapterProperty) => throw new NotSupportedException();
        public bool GetControllerAdapterProperties(IDeviceIdentification controllerId, FBusType fieldbusType, FieldbusNodeRole nodeRole, bool bCheckInstalled, out IList<IDiaFieldbusAdapterProperty> adapterProperties) => throw new NotSupportedException();
        public bool GetAdapterProperty(IDeviceIdentification controllerId, IDeviceIdentification adapterId, bool bCheckInstalled, bool bCheckVersion, out IDiaFieldbusAdapterProperty adapterProperty) => throw new NotSupportedException();
        public bool GetAdapterProperty(IDeviceIdentification adapterId, bool bCheckVersion, out IDiaFieldbusAdapterProperty adapterProperty) => throw new NotSupportedException();
        public bool GetCompatibleAdapterProperty(IDeviceIdentification adapterId, out IDiaFieldbusAdapterProperty adapterProperty) => throw new NotSupportedException();
        public FBusType SupportedFieldbusType => throw new NotSupportedException();
        public IDiaDeviceIdentification CreateUnknownDeviceId(int type, string id, string version, string moduleId, DeviceCategory deviceCategory) => throw new NotSupportedException();
        public IDiaDeviceIdentification CreateUnknownDeviceId(IDeviceIdentification deviceId, DeviceCategory deviceCategory) => throw new NotSupportedException();
        public IList<IList<IDiaDeviceProperty>> GetSortedVersionDevices(Predicate<IDiaDeviceProperty> filter) => throw new NotSupportedException();
        public IList<IDiaDeviceProperty> GetAllDevices(Predicate<IDiaDeviceProperty> filter) => throw new NotSupportedException();
        public void ShowDeviceRepoWizard() => throw new NotSupportedException();
        public bool GetLatestDeviceProperty(int type, string id, out IDiaDeviceProperty devProperty) => throw new NotSupportedException();
        public IList<IDiaFieldbusAdapterProperty2> GetAllAdapters() => throw new NotSupportedException();
        public bool IsCompatibleDevice(IDeviceIdentification deviceId) => throw new NotSupportedException();
    }

    /// <summary>Config data without device associations.</summary>
    [TypeGuid("{5B0E7C1A-6F3D-4A2B-9C8E-1D7F3A5B2C63}")]
    public class TestConfigDataFactory : IConfigDataFactory, IConfigData
    {
        public IConfigData CreateDeviceConfigData() => this;
        public IConfigData CreateDeviceConfigData(Stream stream) => throw new NotSupportedException();
        public IEditorConfigData CreateEditorConfigData(Stream stream) => throw new NotSupportedException();
        public bool GetData(string name, out List<Dictionary<string, string>> data) => throw new NotSupportedException();
        public IEnumerable<IDeviceAssociation> DeviceAssociationList => new IDeviceAssociation[0];
    }

    [TypeGuid("{5B0E7C1A-6F3D-4A2B-9C8E-1D7F3A5B2C67}")]
    public class TestStFactory : IImplementationObjectFactory
    {
        public string Name => "Structured Text (ST)";
        public PELTELOR.ElreVia.ImplementationObject.IImplementationObject Create() => new PELTELOR.ElreVia.StandIn.STImplementationObject();
    }

    [TypeGuid("{5B0E7C1A-6F3D-4A2B-9C8E-1D7F3A5B2C6A}")]
    public class TestLibraryLoader : ILibraryLoader6
    {
        public static readonly List<string> Loaded = new List<string>();
        public string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary)
        {
            Loaded.Add(stPlaceholderName + " = " + stDefaultResolution);
            return stPlaceholderName;
        }
    }
}
