using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;

namespace CipTests
{
    /// <summary>A text of the adapter's description (its default).</summary>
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

    public class TestMapping : IVariableMapping2
    {
        public string Variable { get; set; }
        public bool CreateVariable { get; set; }
    }

    public class TestMappings : List<IVariableMapping>, IVariableMappingCollection
    {
        public IVariableMapping AddMapping(string stVariable, bool bCreateVariable)
        {
            var mapping = new TestMapping { Variable = stVariable, CreateVariable = bCreateVariable };
            Add(mapping);
            return mapping;
        }
    }

    public class TestIoMapping : IIoMapping
    {
        public IVariableMappingCollection VariableMappings { get; } = new TestMappings();
        public bool AutomaticIecAddress { get; set; } = true;
        public string IecAddress { get; set; } = "%IB0";
    }

    public class TestElements : List<IDataElement>, IDataElementCollection
    {
        public bool Contains(string stIdentifier) => this.Any(e => ((TestElement)e).Identifier == stIdentifier);
        public IDataElement this[string stIdentifier] => this.First(e => ((TestElement)e).Identifier == stIdentifier);
    }

    /// <summary>
    /// A parameter (or an element of one) of a connector. Of a structured type of the adapter's description it has the
    /// type's elements; a BYTE has its eight bits (as the device editor maps them one by one). Its base type is the IEC
    /// name without the namespace (e.g. BYTE).
    /// </summary>
    public class TestElement : IParameter16, IDataElement8, IDataElement2
    {
        /// <summary>The structured types of the adapter's description and their elements.</summary>
        public static readonly Dictionary<string, string[]> Types = new Dictionary<string, string[]>
        {
            { "localTypes:CIPBaseParamN", new[] { "ReadOnly", "BitSize", "DataSize" } },
            { "localTypes:CIPParamN", new[] { "Name", "HelpString", "ReadOnly", "BitSize", "DataSize", "DataType" } },
            { "localTypes:TConnection", new[] { "ConnectionName", "HelpString", "OTSize", "TOSize" } },
            { "std:BYTE", Enumerable.Range(0, 8).Select(i => "Bit" + i).ToArray() }
        };

        readonly TestElements _elements = new TestElements();

        public TestElement(long lId, string stIdentifier, string stName, ChannelType channelType, string stType)
        {
            Id = lId;
            Identifier = stIdentifier;
            VisibleName = stName;
            ChannelType = channelType;
            TypeName = stType;
            BaseType = stType != null && stType.StartsWith("std:") ? stType.Substring(4) : stType;
            string[] elements;
            if (stType != null && Types.TryGetValue(stType, out elements))
                _elements.AddRange(elements.Select(e => new TestElement(lId, e, e, channelType, stType == "std:BYTE" ? "std:BOOL" : "std:STRING")));
        }

        public long Id { get; private set; }
        public string Identifier { get; }
        public ChannelType ChannelType { get; }
        public string Value { get; set; }
        public string DefaultValue { get; set; }
        public string VisibleName { get; private set; }
        public bool HasSubElements => _elements.Count > 0;
        public IDataElementCollection SubElements => _elements;
        public IDataElement this[string stIdentifier] => _elements[stIdentifier];
        public AccessRight OnlineAccess, OfflineAccess;
        public AccessRight GetAccessRight(bool bOnline) => bOnline ? OnlineAccess : OfflineAccess;
        public bool Download { get; private set; } = true;
        public void SetDownload(bool bDownload) => Download = bDownload;
        public void SetAccessRight(bool bOnline, AccessRight accessRight) { if (bOnline) OnlineAccess = accessRight; else OfflineAccess = accessRight; }
        /// <summary>The type as the parameter was made with (with its namespace).</summary>
        public string TypeName { get; }
        public string ParamType => TypeName;
        public void SetParameterId(long lParameterId) => Id = lParameterId;
        public IParameterSection Section => null;
        public string Unit { get; private set; } = string.Empty;
        public void SetUnit(IStringRef unit) => Unit = unit.Default;
        public string DriverSpecific { get; set; }
        public void SetMinValue(string stValue) { }
        public void SetMaxValue(string stValue) { }
        public void SetDefaultValue(string stValue) => DefaultValue = stValue;
        public void SetName(IStringRef name) => VisibleName = name.Default;
        public string Description { get; private set; } = string.Empty;
        public void SetDescription(IStringRef description) => Description = description.Default;
        public string UserComment { get; set; } = string.Empty;
        public string BaseType { get; }
        public bool HasBaseType => BaseType != null;
        public bool IsEnumeration => false;
        public bool IsRangeType => false;
        public string MinValue => null;
        public string MaxValue => null;
        public IIoMapping IoMapping { get; } = new TestIoMapping();
    }

    /// <summary>The host parameter set of a connector, in sections.</summary>
    public class TestParameterSet : List<IParameter>, IParameterSet6
    {
        public readonly List<IParameterSection2> Sections = new List<IParameterSection2>();
        public int Updates;
        public bool Contains(long lId) => GetParameter(lId) != null;
        public IParameter GetParameter(long lId) => this.FirstOrDefault(p => p.Id == lId);
        public void RemoveParameter(long lId) => RemoveAll(p => p.Id == lId);
        public IParameter AddParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            RemoveParameter(lId);
            var parameter = new TestElement(lId, lId.ToString(), stName, channelType, stType) { OnlineAccess = onlineAccess, OfflineAccess = offlineAccess };
            Add(parameter);
            return parameter;
        }
        public IStringTable StringTable { get; } = new TestStringTable();
        public IParameter AddParameter(long lId, IStringRef name, IStringRef description, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType, string stDefault) => throw new NotSupportedException();
        public IParameterSection2[] GetTopLevelSections() => Sections.ToArray();
        public IParameterSection2 AddParameterSection(IStringRef name, IStringRef description, int nIndex)
        {
            var section = new TestSection { Name = name.Default };
            Sections.Add(section);
            return section;
        }
        public void BeginUpdate() => Updates++;
        public void EndUpdate() => Updates--;
        public TestElement this[long lId] => (TestElement)GetParameter(lId);
    }

    public class TestConnector : IConnector
    {
        public IDeviceObject Device;
        public int ConnectorId => 1;
        public int HostPath => -1;
        public int ModuleType { get; set; }
        public string Interface => "Common.EtherNetIP";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole => ConnectorRole.Child;
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet => Parameters;
        public TestParameterSet Parameters { get; } = new TestParameterSet();
        public IDeviceObject GetDeviceObject() => Device;

        /// <summary>Adds a connection of the adapter's configuration (at its place from 0).</summary>
        public void AddConnection(int nIndex, string name, uint toSize, uint otSize)
        {
            TestElement connection = (TestElement)Parameters.AddParameter(0x5000 + nIndex, name, AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, "localTypes:TConnection");
            connection["ConnectionName"].Value = "'" + name + "'";
            connection["TOSize"].Value = toSize.ToString();
            connection["OTSize"].Value = otSize.ToString();
        }
    }

    public class TestIdentification : IDeviceIdentification
    {
        public int Type { get; set; }
        public string Id { get; set; }
        public string Version => "1.0.0.0";
    }

    /// <summary>A device of the project of its device type, with a connector of that module type (none for 0).</summary>
    public class TestDevice : IDeviceObject, IConnectorCollection
    {
        readonly List<IConnector> _connectors = new List<IConnector>();

        public TestDevice(int nType)
        {
            DeviceIdentification = new TestIdentification { Type = nType, Id = "Device" + nType };
            if (nType != 0)
                _connectors.Add(new TestConnector { Device = this, ModuleType = nType });
        }

        public TestConnector Connector => (TestConnector)_connectors[0];
        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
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
}
