using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.ModbusEditor.Tests
{
    class Identification : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; }
    }

    /// <summary>The host's device repository with the descriptions the tests install (part 176 is not in this test's program).</summary>
    [TypeGuid("{2C7B5E19-8D43-4F0A-9E61-5B0D2A7F3C84}")]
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

    /// <summary>An installed device description: its identification, info and connectors.</summary>
    class TestDescription : IDeviceDescription2
    {
        public IDeviceIdentification DeviceIdentification { get; set; }
        public IDeviceInfo DeviceInfo { get; set; }
        public bool AllowTopLevel => true;
        public bool HideInCatalogue => false;
        public IDeviceAttributesCollection Attributes => null;
        public IConnectorCollection Connectors { get; set; }
    }

    class TestDeviceInfo : IDeviceInfo
    {
        public string Name { get; set; }
        public string Description => Name;
        public string Vendor => "Test vendor";
        public string OrderNumber => string.Empty;
        public int[] Categories => new int[0];
        public string[] Families => new string[0];
        public string Custom => string.Empty;
        public string DefaultInstanceName => Name;
        public System.Drawing.Icon Icon => null;
        public System.Drawing.Image Image => null;
    }

    /// <summary>A connector of a description, with the host parameters the description gives it.</summary>
    class DescriptionConnector : IConnector
    {
        public int ConnectorId { get; set; }
        public int HostPath => -1;
        public int ModuleType { get; set; } = 1;
        public string Interface { get; set; } = "Common.Modbus";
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

    /// <summary>A value of an enumeration a description declares.</summary>
    class EnumValue : IEnumerationValue
    {
        public EnumValue(string stVisibleName, string stValue)
        {
            VisibleName = stVisibleName;
            Value = stValue;
        }

        public string Identifier => VisibleName;
        public string VisibleName { get; }
        public string Value { get; }
    }

    /// <summary>
    /// A parameter (or a member of one) as a description declares it: id, type, value, range; the values of its enumeration;
    /// its members.
    /// </summary>
    class Param : IParameter, IDataElement2, IEnumerationDataElement
    {
        readonly Members _members = new Members();

        public Param(string stIdentifier, string stType, string stValue)
        {
            Identifier = stIdentifier;
            BaseType = stType;
            Value = stValue;
        }

        public Param(long lId, string stType, string stValue) : this(lId.ToString(), stType, stValue)
        {
            Id = lId;
        }

        public long Id { get; }
        public ChannelType ChannelType => ChannelType.None;
        public AccessRight GetAccessRight(bool bOnline) => AccessRight.ReadWrite;
        public bool Download => true;
        public string Value { get; set; }
        public string DefaultValue => Value;
        public string VisibleName => Identifier;
        public bool HasSubElements => _members.Count > 0;
        public IDataElementCollection SubElements => _members;
        public IDataElement this[string stIdentifier] => _members[stIdentifier];
        public string Identifier { get; }
        public string BaseType { get; }
        public bool HasBaseType => BaseType != null;
        public bool IsEnumeration => Values != null;
        public bool IsRangeType => MinValue != null;
        public string MinValue { get; private set; }
        public string MaxValue { get; private set; }
        public string Description => Identifier;
        public void SetDescription(IStringRef description) { }
        public IIoMapping IoMapping => null;
        public string UserComment { get; set; }

        public EnumValue[] Values { get; private set; }
        IEnumerable IEnumerationDataElement.EnumerationValues => Values;
        public string GetValueForEnumeration(IEnumerationValue enumerationValue) => enumerationValue?.Value;

        public Param Range(object min, object max)
        {
            MinValue = min.ToString();
            MaxValue = max.ToString();
            return this;
        }

        /// <summary>An enumeration of those visible names, valued 0, 1, 2, ...</summary>
        public Param Enum(params string[] visibleNames)
        {
            Values = visibleNames.Select((name, i) => new EnumValue(name, i.ToString())).ToArray();
            return this;
        }

        public Param With(params Param[] members)
        {
            foreach (Param member in members)
                _members.Add(member);
            return this;
        }

        class Members : List<IDataElement>, IDataElementCollection
        {
            public bool Contains(string stIdentifier) => Find(m => ((Param)m).Identifier == stIdentifier) != null;
            public IDataElement this[string stIdentifier] => Find(m => ((Param)m).Identifier == stIdentifier);
        }
    }

    class ParamSet : List<IParameter>, IParameterSet
    {
        public ParamSet(params Param[] parameters) : base(parameters) { }
        public bool Contains(long lParameterId) => GetParameter(lParameterId) != null;
        public IParameter GetParameter(long lParameterId) => Find(p => p.Id == lParameterId);
        public void RemoveParameter(long lParameterId) => RemoveAll(p => p.Id == lParameterId);
        public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType) => throw new NotSupportedException();
    }

    /// <summary>The device editor's frame around a connector editor of a device of the project.</summary>
    public class TestEditorFrame : IConnectorEditorFrame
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
        public IBaseDeviceEditor Editor => new TestEditor(_nProjectHandle, _objectGuid);

        /// <summary>The device editor the frame belongs to (an editor of the device object).</summary>
        class TestEditor : IBaseDeviceEditor, PELTELOR.ElreVia.Core.Objects.IEditor
        {
            public TestEditor(int nProjectHandle, Guid objectGuid)
            {
                ProjectHandle = nProjectHandle;
                ObjectGuid = objectGuid;
            }

            public int ProjectHandle { get; }
            public Guid ObjectGuid { get; }
            public void Save(bool bCommit) { }
            public IEditorPage[] Pages => new IEditorPage[0];
            public void Reload() { }
            public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToRead() => PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToRead(ProjectHandle, ObjectGuid);
            public PELTELOR.ElreVia.Core.Objects.IMetaObject GetObjectToModify() => PELTELOR.ElreVia.Core.SystemInstances.ObjectMgr.GetObjectToModify(ProjectHandle, ObjectGuid);
        }
    }
}
