using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Ethercat;

namespace EthercatTests
{
    public class TestStringRef : IStringRef
    {
        public string Namespace { get; set; }
        public string Identifier { get; set; }
        public string Default { get; set; }
    }

    public class TestStringTable : IStringTable3
    {
        public bool ResolveString(string stNamespace, string stIdentifier, string stDefault, out string stValue) { stValue = stDefault; return true; }
        public bool ResolveString(string stNamespace, string stLanguage, string stIdentifier, string stDefault, out string stValue) { stValue = stDefault; return true; }
        public void AddLocalizedString(string stNamespace, string stLanguage, string stIdentifier, string stValue) { }
        public void RemoveLocalizedString(string stNamespace, string stLanguage, string stIdentifier) { }
        public IStringRef CreateStringRef(string stNamespace, string stIdentifier, string stDefault) => new TestStringRef { Namespace = stNamespace, Identifier = stIdentifier, Default = stDefault };
    }

    public class TestSection : IParameterSection2
    {
        public string Name { get; set; }
        public IParameterSection2[] SubSections => new IParameterSection2[0];
        public IParameterSection2 AddSubSection(IStringRef name, IStringRef description, int nIndex) => throw new NotSupportedException();
    }

    /// <summary>The members of a parameter of a structured (local) type: any member asked for is there (empty at first).</summary>
    public class TestElements : IDataElementCollection
    {
        readonly List<TestParameter> _elements = new List<TestParameter>();
        public int Count => _elements.Count;
        public bool Contains(string stIdentifier) => true;
        public IDataElement this[string stIdentifier]
        {
            get
            {
                TestParameter element = _elements.FirstOrDefault(e => e.Identifier == stIdentifier);
                if (element == null)
                    _elements.Add(element = new TestParameter(0, stIdentifier, ChannelType.NoChannel, null) { Identifier = stIdentifier });
                return element;
            }
        }
        public IDataElement this[int nIndex] => _elements[nIndex];
        public IEnumerator GetEnumerator() => _elements.GetEnumerator();
    }

    /// <summary>A parameter of a connector (or a member of one). A parameter of a local type ("localTypes:...") is structured.</summary>
    public class TestParameter : IParameter21, IParameter16, IParameter5, IParameter3, IDataElement2, IDataElement4, IDataElement8
    {
        readonly TestElements _elements = new TestElements();

        public TestParameter(long lId, string stName, ChannelType channelType, string stType)
        {
            Id = lId;
            VisibleName = stName;
            ChannelType = channelType;
            TypeName = stType;
            Identifier = lId.ToString();
        }

        public TestParameterSet Set;
        public long Id { get; private set; }
        public string Identifier { get; set; }
        public ChannelType ChannelType { get; }
        public string TypeName { get; }
        public string Value { get; set; }
        public string DefaultValue { get; set; }
        public string VisibleName { get; private set; }
        public bool HasSubElements => TypeName != null && TypeName.StartsWith("localTypes:");
        public IDataElementCollection SubElements => _elements;
        public IDataElement this[string stIdentifier] => _elements[stIdentifier];
        public AccessRight OnlineAccess = AccessRight.ReadWrite, OfflineAccess = AccessRight.ReadWrite;
        public AccessRight GetAccessRight(bool bOnline) => bOnline ? OnlineAccess : OfflineAccess;
        public void SetAccessRight(bool bOnline, AccessRight accessRight) { if (bOnline) OnlineAccess = accessRight; else OfflineAccess = accessRight; }
        public bool Download { get; private set; } = true;
        public void SetDownload(bool bDownload) => Download = bDownload;
        public string ParamType => TypeName;
        public void SetParameterId(long lParameterId) => Id = lParameterId;
        public IParameterSection Section { get; set; }
        public string Unit { get; private set; } = string.Empty;
        public void SetUnit(IStringRef unit) => Unit = unit?.Default ?? string.Empty;
        public string DriverSpecific { get; set; }
        public IDeviceObject GetAssociatedDeviceObject => Set?.Connector?.GetDeviceObject();
        public IConnector GetAssociatedConnector => Set?.Connector;
        public string BaseType => TypeName != null && TypeName.StartsWith("std:") ? TypeName.Substring(4) : TypeName;
        public bool HasBaseType => TypeName != null && TypeName.StartsWith("std:");
        public bool IsEnumeration => false;
        public bool IsRangeType => false;
        public string MinValue => null;
        public string MaxValue => null;
        public string Description { get; private set; } = string.Empty;
        public void SetDescription(IStringRef description) => Description = description?.Default ?? string.Empty;
        public IIoMapping IoMapping => null;
        public string UserComment { get; set; } = string.Empty;
        public string GetTypeString() => BaseType;
        public long GetBitSize() => 0;
        public long GetBitOffset() => 0;
        public void SetMinValue(string stValue) { }
        public void SetMaxValue(string stValue) { }
        public void SetDefaultValue(string stValue) => DefaultValue = stValue;
        public void SetName(IStringRef name) => VisibleName = name.Default;
    }

    /// <summary>The host parameters of a connector, in sections.</summary>
    public class TestParameterSet : IParameterSet6
    {
        readonly List<TestParameter> _parameters = new List<TestParameter>();
        public readonly List<IParameterSection2> Sections = new List<IParameterSection2>();
        public TestConnector Connector;
        public int Count => _parameters.Count;
        public IParameter this[int nIndex] => _parameters[nIndex];
        public bool Contains(long lId) => GetParameter(lId) != null;
        public IParameter GetParameter(long lId) => _parameters.FirstOrDefault(p => p.Id == lId);
        public TestParameter this[long lId] => (TestParameter)GetParameter(lId);
        public void RemoveParameter(long lId) => _parameters.RemoveAll(p => p.Id == lId);
        public IParameter AddParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            RemoveParameter(lId);
            var parameter = new TestParameter(lId, stName, channelType, stType) { OnlineAccess = onlineAccess, OfflineAccess = offlineAccess, Set = this };
            _parameters.Add(parameter);
            return parameter;
        }
        public IStringTable StringTable { get; } = new TestStringTable();
        public IParameter AddParameter(long lId, IStringRef name, IStringRef description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, string stDefault)
        {
            var parameter = (TestParameter)AddParameter(lId, name?.Default, onlineAccess, offlineAccess, channelType, stType);
            parameter.SetDescription(description);
            if (stDefault != null)
                parameter.Value = parameter.DefaultValue = stDefault;
            return parameter;
        }
        public IParameter AddParameter(long lId, IStringRef name, IStringRef description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, IParameterSection2 section)
        {
            var parameter = (TestParameter)AddParameter(lId, name, description, onlineAccess, offlineAccess, channelType, stType, (string)null);
            parameter.Section = section;
            return parameter;
        }
        public IParameterSection2[] GetTopLevelSections() => Sections.ToArray();
        public IParameterSection2 AddParameterSection(IStringRef name, IStringRef description, int nIndex)
        {
            var section = new TestSection { Name = name.Default };
            Sections.Add(section);
            return section;
        }
        public void BeginUpdate() { }
        public void EndUpdate() { }
        public IEnumerator GetEnumerator() => _parameters.GetEnumerator();

        /// <summary>Sets (adds) a parameter of the type with the value.</summary>
        public TestParameter Set(long lId, string stValue, string stType = "std:DWORD", ChannelType channelType = ChannelType.NoChannel)
        {
            TestParameter parameter = this[lId] ?? (TestParameter)AddParameter(lId, lId.ToString("X"), AccessRight.ReadWrite, AccessRight.ReadWrite, channelType, stType);
            parameter.Value = stValue;
            return parameter;
        }
    }

    /// <summary>A connector of a device; as an I/O provider its children are the connectors below it in the device tree.</summary>
    public class TestConnector : IConnector, IIoProvider
    {
        public TestConnector(TestDevice device, int nModuleType, ConnectorRole role, int nId)
        {
            Device = device;
            ModuleType = nModuleType;
            ConnectorRole = role;
            ConnectorId = nId;
            Parameters.Connector = this;
        }

        public TestDevice Device { get; }
        public int ConnectorId { get; }
        public int HostPath => -1;
        public int ModuleType { get; }
        public string Interface => "Common.EtherCAT";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole { get; }
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet => Parameters;
        public TestParameterSet Parameters { get; } = new TestParameterSet();
        public IDeviceObject GetDeviceObject() => Device;

        public IMetaObject GetMetaObject() => Device.MetaObject;
        public IDriverInfo DriverInfo => null;
        public IMetaObject GetApplication() => null;
        public int TypeId => ModuleType;
        public IParameterSet ParameterSet => Parameters;

        /// <summary>A parent connector: the child connectors of the devices below; a child connector: the parent connectors of its device, else the child connectors of the devices below.</summary>
        public IIoProvider[] Children
        {
            get
            {
                if (ConnectorRole == ConnectorRole.Child)
                {
                    IIoProvider[] parents = Device.AllConnectors.Where(c => c.ConnectorRole == ConnectorRole.Parent).Cast<IIoProvider>().ToArray();
                    if (parents.Length > 0)
                        return parents;
                }
                return Device.ChildDevices.SelectMany(d => d.AllConnectors.Where(c => c.ConnectorRole == ConnectorRole.Child)).Cast<IIoProvider>().ToArray();
            }
        }

        public IIoProvider Parent => null;
    }

    public class TestIdentification : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; } = "1.0.0.0";
    }

    public class TestDeviceInfo : IDeviceInfo4
    {
        readonly Dictionary<string, string> _files = new Dictionary<string, string>();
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
        public IRepositoryFileReferenceCollection AdditionalFiles => new Files(_files);
        public void AddFile(string stKey, string stPath) => _files[stKey] = stPath;

        class Files : IRepositoryFileReferenceCollection
        {
            readonly Dictionary<string, string> _paths;
            public Files(Dictionary<string, string> paths) { _paths = paths; }
            public IRepositoryFileReference this[string stKey] => _paths.TryGetValue(stKey, out string path) ? new FileReference(path) : null;
            public string[] FileRefKeys => _paths.Keys.ToArray();
        }

        class FileReference : IRepositoryFileReference2
        {
            public FileReference(string stPath) { GetFilePath = stPath; }
            public string Name => Path.GetFileName(GetFilePath);
            public string GetFilePath { get; }
            public Stream OpenFileStream() => File.OpenRead(GetFilePath);
        }
    }

    /// <summary>A device of a project (its connectors added by the test; its description file, if any, in its device info).</summary>
    public class TestDevice : IDeviceObject, IConnectorCollection
    {
        readonly List<TestConnector> _connectors = new List<TestConnector>();

        public TestDevice(int nType, string stId = null)
        {
            DeviceIdentification = new TestIdentification { Type = nType, Id = stId ?? "Device" + nType };
        }

        public TestConnector AddConnector(int nModuleType, ConnectorRole role)
        {
            var connector = new TestConnector(this, nModuleType, role, _connectors.Count + 1);
            _connectors.Add(connector);
            return connector;
        }

        public TestConnector Connector => _connectors[0];
        public IEnumerable<TestConnector> AllConnectors => _connectors;
        public IEnumerable<TestDevice> ChildDevices =>
            MetaObject == null ? System.Linq.Enumerable.Empty<TestDevice>() :
            MetaObject.SubObjectGuids.Select(g => SystemInstances.ObjectMgr.GetObjectToRead(MetaObject.ProjectHandle, g).Object).OfType<TestDevice>();
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; }
        public TestDeviceInfo Info { get; } = new TestDeviceInfo { Name = "Test device" };
        public IDeviceInfo DeviceInfo => Info;
        public IConnectorCollection Connectors => this;
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
        public IConnector this[int nIndex] => _connectors[nIndex];
        public int Count => _connectors.Count;
        public bool IsSynchronized => false;
        public object SyncRoot => _connectors;
        public void CopyTo(Array array, int nIndex) => ((ICollection)_connectors).CopyTo(array, nIndex);
        public IEnumerator GetEnumerator() => _connectors.GetEnumerator();
    }

    /// <summary>The device editor's frame around a connector editor of a device of the project.</summary>
    public class TestEditorFrame : IConnectorEditorFrame
    {
        readonly TestDevice _device;

        public TestEditorFrame(TestDevice device)
        {
            _device = device;
        }

        public event ParameterChangedEventHandler ParameterChanged { add { } remove { } }
        public event EventHandler OnlineStateChanged { add { } remove { } }
        public IConnector GetConnector(int nConnectorId, bool bToModify) => _device.AllConnectors.FirstOrDefault(c => c.ConnectorId == nConnectorId);
        public IDeviceObject GetAssociatedDeviceObject(bool bToModify) => _device;
        public IBaseDeviceEditor Editor => null;
    }

    /// <summary>
    /// A project of the test (the primary one): a controller at the top, an EtherCAT master below it (a device with a parent
    /// connector of module type 64) and the slaves the test adds (devices with a child connector of module type 65).
    /// </summary>
    public sealed class EthercatProject : IDisposable
    {
        readonly IProject _project;

        public EthercatProject()
        {
            Host.Start();
            _project = SystemInstances.Engine.Projects.CreateProject(Path.Combine(Path.GetTempPath(), "ecat023-" + Guid.NewGuid().ToString("N") + ".project"), true);
            Plc = new TestDevice(4096, "PLC");
            SystemInstances.ObjectMgr.AddObject(Handle, Guid.Empty, Guid.NewGuid(), Plc, "PLC", -1);
            Master = new TestDevice(64, "Master");
            MasterConnector = Master.AddConnector(64, ConnectorRole.Parent);
            SystemInstances.ObjectMgr.AddObject(Handle, Plc.MetaObject.ObjectGuid, Guid.NewGuid(), Master, "EtherCAT_Master", -1);
        }

        public int Handle => _project.Handle;
        public TestDevice Plc { get; }
        public TestDevice Master { get; }
        public TestConnector MasterConnector { get; }

        /// <summary>A slave of the name below the parent (the master when none is given), with its slave connector.</summary>
        public TestDevice AddSlave(string stName, TestDevice parent = null, string stEsiPath = null)
        {
            var slave = new TestDevice(65, "2_" + stName);
            slave.Info.Name = stName;
            slave.AddConnector(65, ConnectorRole.Child);
            if (stEsiPath != null)
                slave.Info.AddFile(ETCConstants.FILEKEY_COMMON_XML, stEsiPath);
            SystemInstances.ObjectMgr.AddObject(Handle, (parent ?? Master).MetaObject.ObjectGuid, Guid.NewGuid(), slave, stName, -1);
            return slave;
        }

        public void Dispose()
        {
            _project.Close();
        }
    }
}
