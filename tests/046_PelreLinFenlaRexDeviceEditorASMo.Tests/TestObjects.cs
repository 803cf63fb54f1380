using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.StandIn;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules.Tests
{
    class Identification : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version { get; set; }
    }

    /// <summary>The host's device repository with the descriptions the tests install (part 176 is not in this test's program).</summary>
    [TypeGuid("{0C3E52A9-6D41-4B8F-9E27-51F6A8D3C904}")]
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

    /// <summary>An installed device description: its identification, info, connectors and the data types it declares.</summary>
    class TestDescription : IDeviceDescription2, IDescriptionTypes
    {
        public IDeviceIdentification DeviceIdentification { get; set; }
        public IDeviceInfo DeviceInfo { get; set; }
        public bool AllowTopLevel => true;
        public bool HideInCatalogue => false;
        public IDeviceAttributesCollection Attributes => null;
        public IConnectorCollection Connectors { get; set; }
        public ITypeList TypeDefinitions { get; } = new TypeList();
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
    }

    /// <summary>A connector of a description, with the host parameters the description gives it.</summary>
    class DescriptionConnector : IConnector
    {
        public int ConnectorId { get; set; }
        public int HostPath => -1;
        public int ModuleType { get; set; }
        public string Interface { get; set; } = "Common.LocalBus";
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

    /// <summary>The parameters of a description's connector.</summary>
    class DescriptionParameters : List<IParameter>, IParameterSet
    {
        public bool Contains(long lParameterId) => GetParameter(lParameterId) != null;
        public IParameter GetParameter(long lParameterId) => Find(p => p.Id == lParameterId);
        public void RemoveParameter(long lParameterId) => RemoveAll(p => p.Id == lParameterId);
        public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType) =>
            throw new NotSupportedException();

        /// <summary>A parameter of a plain type, with its value and (when given) its range.</summary>
        internal DescriptionParameters Add(long id, string name, string type, string value, string min = null, string max = null)
        {
            Add(new DescriptionParameter { Id = id, VisibleName = name, BaseType = type, Value = value, MinValue = min, MaxValue = max });
            return this;
        }

        /// <summary>An enumeration parameter: its values (visible name, value) and its value.</summary>
        internal DescriptionParameters Enum(long id, string name, string value, params (string name, string value)[] values)
        {
            Add(new DescriptionParameter
            {
                Id = id, VisibleName = name, BaseType = "local:Enum" + id, Value = value,
                Values = values.Select(v => (IEnumerationValue)new EnumValue { VisibleName = v.name, Value = v.value }).ToArray(),
            });
            return this;
        }

        /// <summary>A structured parameter: the values of its members.</summary>
        internal DescriptionParameters Struct(long id, string name, string type, params (string member, string value)[] members)
        {
            var parameter = new DescriptionParameter { Id = id, VisibleName = name, BaseType = type };
            foreach (var (member, value) in members)
                parameter.Members.Add(new DescriptionParameter { VisibleName = member, Value = value });
            Add(parameter);
            return this;
        }
    }

    class EnumValue : IEnumerationValue
    {
        public string Identifier => VisibleName;
        public string VisibleName { get; set; }
        public string Value { get; set; }
    }

    /// <summary>A parameter (or a member of a structured one) as a description declares it.</summary>
    class DescriptionParameter : IParameter, IDataElement2, IEnumerationDataElement
    {
        internal readonly Members Members = new Members();
        internal IEnumerationValue[] Values;

        public long Id { get; set; }
        public ChannelType ChannelType => ChannelType.None;
        public AccessRight GetAccessRight(bool bOnline) => AccessRight.ReadWrite;
        public bool Download => true;
        public string Value { get; set; }
        public string DefaultValue => Value;
        public string VisibleName { get; set; }
        public bool HasSubElements => Members.Count > 0;
        public IDataElementCollection SubElements => Members;
        public IDataElement this[string stIdentifier] => Members[stIdentifier];
        public string Identifier => VisibleName;
        public string BaseType { get; set; }
        public bool HasBaseType => BaseType != null;
        public bool IsEnumeration => Values != null;
        public bool IsRangeType => MinValue != null;
        public string MinValue { get; set; }
        public string MaxValue { get; set; }
        public string Description => VisibleName;
        public void SetDescription(IStringRef description) { }
        public IIoMapping IoMapping => null;
        public string UserComment { get; set; }
        public IEnumerable EnumerationValues => Values;
        public string GetValueForEnumeration(IEnumerationValue enumerationValue) => enumerationValue.Value;
    }

    class Members : List<IDataElement>, IDataElementCollection
    {
        public bool Contains(string stIdentifier) => this[stIdentifier] != null;
        public IDataElement this[string stIdentifier] => Find(m => m.VisibleName == stIdentifier);
    }

    class TypeRange : ITypeRange
    {
        public string Min { get; set; }
        public string Max { get; set; }
    }

    class TypeEnumComponent : ITypeEnumComponent
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    class TypeEnum : ITypeEnum
    {
        public List<ITypeEnumComponent> Components { get; } = new List<ITypeEnumComponent>();
        public IEnumerable<ITypeEnumComponent> TypeComponents => Components;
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
