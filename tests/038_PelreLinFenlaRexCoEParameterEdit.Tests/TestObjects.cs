using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.CoEParameterEditor.Tests
{
    class Identification : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; }
    }

    /// <summary>The host's device repository with the descriptions the tests install (part 176 is not in this test's program).</summary>
    [TypeGuid("{2C7B5E19-84A3-4F6D-B1E2-9D3A6C0F5B78}")]
    public class TestDeviceRepository : IDeviceRepository7
    {
        static readonly List<IDeviceDescription> s_devices = new List<IDeviceDescription>();

        internal static void Install(IDeviceDescription description)
        {
            s_devices.RemoveAll(d => Same(d.DeviceIdentification, description.DeviceIdentification));
            s_devices.Add(description);
        }

        static bool Same(IDeviceIdentification a, IDeviceIdentification b) => a.Type == b.Type && a.Id == b.Id && a.Version == b.Version;

        class Collection : ArrayList, IDeviceCollection
        {
            public Collection(ICollection devices) : base(devices) { }
        }

        public IDeviceIdentification CreateDeviceIdentification(int nType, string stId, string stVersion) => new Identification { Type = nType, Id = stId, Version = stVersion };
        public IDeviceCollection GetAllDevices() => new Collection(s_devices);
        public IDeviceCollection GetAllDevices(IDeviceIdentification contextDeviceId) => new Collection(s_devices);
        public IRepositorySourceCollection Sources => throw new NotSupportedException();
        public IDeviceCollection GetAllDevices(IRepositorySource source) => new Collection(s_devices);
        public IDeviceDescription GetDevice(IDeviceIdentification deviceId) => s_devices.Find(d => Same(d.DeviceIdentification, deviceId));
        public event DescriptionEventHandler DescriptionInstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUninstalled { add { } remove { } }
        public event DescriptionEventHandler DescriptionUpdated { add { } remove { } }
    }

    /// <summary>An installed device description: its identification, info (with its additional files) and connectors.</summary>
    class TestDescription : IDeviceDescription2
    {
        public IDeviceIdentification DeviceIdentification { get; set; }
        public IDeviceInfo DeviceInfo { get; set; }
        public bool AllowTopLevel => true;
        public bool HideInCatalogue => false;
        public IDeviceAttributesCollection Attributes => null;
        public IConnectorCollection Connectors { get; set; }
    }

    class TestDeviceInfo : IDeviceInfo4
    {
        public string Name { get; set; }
        public string Description => Name;
        public string Vendor => "Test vendor";
        public string OrderNumber => string.Empty;
        public int[] Categories => new int[0];
        public string[] Families => new string[0];
        public string Custom => null;
        public string DefaultInstanceName => Name;
        public System.Drawing.Icon Icon => null;
        public System.Drawing.Image Image => null;
        public IRepositoryFileReferenceCollection AdditionalFiles { get; } = new Files();

        internal void AddFile(string stKey, string stPath) => ((Files)AdditionalFiles).Add(stKey, stPath);

        class Files : IRepositoryFileReferenceCollection
        {
            readonly Dictionary<string, string> _paths = new Dictionary<string, string>();
            internal void Add(string stKey, string stPath) => _paths[stKey] = stPath;
            public IRepositoryFileReference this[string stKey] => _paths.TryGetValue(stKey, out string path) ? new FileReference(path) : null;
            public string[] FileRefKeys => new List<string>(_paths.Keys).ToArray();
        }

        class FileReference : IRepositoryFileReference2
        {
            public FileReference(string stPath) { GetFilePath = stPath; }
            public string Name => Path.GetFileName(GetFilePath);
            public string GetFilePath { get; }
            public Stream OpenFileStream() => File.OpenRead(GetFilePath);
        }
    }

    /// <summary>A connector of a description, with the host parameters the description gives it.</summary>
    class DescriptionConnector : IConnector
    {
        public int ConnectorId { get; set; }
        public int HostPath => -1;
        public int ModuleType { get; set; }
        public string Interface { get; set; } = "Common.EtherCAT";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole { get; set; } = ConnectorRole.Child;
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet { get; set; }
        public IDeviceObject GetDeviceObject() => null;
    }

    class DescriptionConnectors : List<IConnector>, IConnectorCollection
    {
        public bool IsSynchronized => false;
        public object SyncRoot => this;
        public void CopyTo(Array array, int index) => ((ICollection)this).CopyTo(array, index);
    }

    /// <summary>The host's device editor of a device of the project, as the frame of its connector editors.</summary>
    public class TestEditorFrame : IConnectorEditorFrame2
    {
        readonly int _nProjectHandle;
        readonly Guid _objectGuid;

        public TestEditorFrame(int nProjectHandle, Guid objectGuid)
        {
            _nProjectHandle = nProjectHandle;
            _objectGuid = objectGuid;
        }

        public event ParameterChangedEventHandler ParameterChanged { add { } remove { } }
        public event EventHandler OnlineStateChanged { add { } remove { } }
        public IConnector GetConnector(int nConnectorId, bool bToModify)
        {
            foreach (IConnector connector in GetAssociatedDeviceObject(bToModify).Connectors)
                if (connector.ConnectorId == nConnectorId)
                    return connector;
            return null;
        }
        public IDeviceObject GetAssociatedDeviceObject(bool bToModify) =>
            (IDeviceObject)(bToModify ? PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToModify(_nProjectHandle, _objectGuid)
                                      : PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(_nProjectHandle, _objectGuid)).Object;
        public IBaseDeviceEditor Editor => null;
    }
}
