using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.PouObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TextDocument;
using PELTELOR.ElreVia.VarDeclObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Project.Tests
{
    // The test's own plug-ins: the object types, device repositories, config data and library loader
    // that a new project is made of (their real plug-ins are not in the build).

    public class TestDeviceInfo : IDeviceInfo
    {
        public string Name { get; set; }
        public string Description => "A controller";
        public string Vendor => "Test";
        public string OrderNumber => null;
        public int[] Categories => new int[0];
        public string[] Families => new string[0];
        public string Custom => null;
    }

    public class TestDescription : IDeviceDescription
    {
        public IDeviceIdentification DeviceIdentification { get; set; }
        public IDeviceInfo DeviceInfo { get; set; }
        public bool AllowTopLevel { get; set; } = true;
        public bool HideInCatalogue { get; set; }
    }

    [TypeGuid("{5B0E7C1A-6F3D-4A2B-9C8E-1D7F3A5B2C61}")]
    public class TestDeviceRepository : IDeviceRepository7
    {
        public static readonly List<IDeviceDescription> Devices = new List<IDeviceDescription>();
        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(nType, stId, stVersion);
        public IDeviceCollection GetAllDevices() => new DeviceList(Devices);
        class DeviceList : List<IDeviceDescription>, IDeviceCollection { public DeviceList(IEnumerable<IDeviceDescription> devices) : base(devices) { } }
        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => throw new NotSupportedException();
        public IRepositorySourceCollection Sources => throw new NotSupportedException();
        public IDeviceCollection GetAllDevices(IRepositorySource source) => throw new NotSupportedException();
        public event DescriptionEventHandler DescriptionInstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUninstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUpdated { add { } remove { } }
        public IDeviceDescription GetDevice(IDeviceIdentification deviceId) => Devices.Find(d => d.DeviceIdentification.Type == deviceId.Type && d.DeviceIdentification.Id == deviceId.Id && d.DeviceIdentification.Version == deviceId.Version);
    }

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

    public class TestDeclaration : PELTELOR.ElreVia.StandIn.TextVarDeclObject
    {
    }

    [TypeGuid("{5B0E7C1A-6F3D-4A2B-9C8E-1D7F3A5B2C66}")]
    public class TestPou : IPOUObject
    {
        public IMetaObject MetaObject { get; set; }
        public IObject Implementation { get; set; }
        public PELTELOR.ElreVia.POUObject.POULevel Level { get; set; }
        public IObject Interface { get; } = new TestDeclaration();
    }

    public class TestStImplementation : PELTELOR.ElreVia.ImplementationObject.IImplementationObject { public IMetaObject MetaObject { get; set; } }

    [TypeGuid("{5B0E7C1A-6F3D-4A2B-9C8E-1D7F3A5B2C67}")]
    public class TestStFactory : IImplementationObjectFactory
    {
        public string Name => "Structured Text (ST)";
        public PELTELOR.ElreVia.ImplementationObject.IImplementationObject Create() => new TestStImplementation();
    }

    [TypeGuid("{5B0E7C1A-6F3D-4A2B-9C8E-1D7F3A5B2C68}")]
    public class TestTaskConfig : ITaskConfigObject { public IMetaObject MetaObject { get; set; } public ITaskChecker Checker => null; }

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
