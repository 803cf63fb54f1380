using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace DeviceEditorKNX.Tests
{
    /// <summary>A data element (parameter or sub-element) of the test's devices.</summary>
    public class TestElement : IParameter, IDataElementCollection
    {
        readonly List<KeyValuePair<string, TestElement>> _subElements = new List<KeyValuePair<string, TestElement>>();

        public TestElement(long id, ChannelType channelType, string value, params string[] subElements)
        {
            Id = id;
            ChannelType = channelType;
            Value = value;
            foreach (string name in subElements)
                _subElements.Add(new KeyValuePair<string, TestElement>(name, new TestElement(-1, ChannelType.None, null)));
        }

        public long Id { get; }
        public ChannelType ChannelType { get; }
        public string Value { get; set; }
        public string DefaultValue => null;
        public string VisibleName => null;
        public AccessRight GetAccessRight(bool bOnline) => AccessRight.ReadWrite;
        public bool Download => true;
        public bool HasSubElements => _subElements.Count > 0;
        public IDataElementCollection SubElements => this;
        public IDataElement this[string stIdentifier] => _subElements.FirstOrDefault(e => e.Key == stIdentifier).Value;
        public IDataElement this[int nIndex] => _subElements[nIndex].Value;
        public int Count => _subElements.Count;
        public bool Contains(string stIdentifier) => this[stIdentifier] != null;
        IEnumerator IEnumerable.GetEnumerator() => _subElements.Select(e => e.Value).GetEnumerator();
    }

    /// <summary>The host parameters of a connector; the element types of the test's device description have their sub-elements.</summary>
    public class TestParameterSet : IParameterSet
    {
        public readonly List<IParameter> Parameters = new List<IParameter>();
        public int Count => Parameters.Count;
        public IParameter this[int nIndex] => Parameters[nIndex];
        public bool Contains(long lParameterId) => GetParameter(lParameterId) != null;
        public IParameter GetParameter(long lParameterId) => Parameters.FirstOrDefault(p => p.Id == lParameterId);
        public void RemoveParameter(long lParameterId) => Parameters.RemoveAll(p => p.Id == lParameterId);
        public IEnumerator GetEnumerator() => Parameters.GetEnumerator();

        public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType)
        {
            RemoveParameter(lParameterId);
            string[] subElements = stType == "localTypes:KNXObject" ? new[] { "ChannelNumber", "DataPointType", "DataPointSubType" }
                : stType == "localTypes:KNXObjectDescription" ? new[] { "ObjectName", "ObjectFunction", "Identifier" } : new string[0];
            var parameter = new TestElement(lParameterId, channelType, null, subElements);
            Parameters.Add(parameter);
            return parameter;
        }

        /// <summary>Adds one communication object as a device description would hold it.</summary>
        public void AddObject(int nSlot, ChannelType direction, uint channel, int type, int subType, string name, string function)
        {
            long key = 10000 + 10 * nSlot;
            AddParameter(key, name, AccessRight.Read, AccessRight.ReadWrite, direction, "BOOL");
            IParameter obj = AddParameter(key + 1, "KNXObject", AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "localTypes:KNXObject");
            obj["ChannelNumber"].Value = channel.ToString();
            obj["DataPointType"].Value = type.ToString();
            obj["DataPointSubType"].Value = subType.ToString();
            IParameter description = AddParameter(key + 2, "KNXObjectDescription", AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "localTypes:KNXObjectDescription");
            description["ObjectName"].Value = "'" + name + "'";
            description["ObjectFunction"].Value = "'" + function + "'";
            description["Identifier"].Value = "'id" + channel + "'";
        }
    }

    public class TestConnector : IConnector
    {
        public TestConnector(TestDevice device, ConnectorRole role, int moduleType)
        {
            Device = device;
            ConnectorRole = role;
            ModuleType = moduleType;
        }

        public TestDevice Device { get; }
        public int ConnectorId => 0;
        public int HostPath => -1;
        public int ModuleType { get; }
        public string Interface => "KNX";
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole { get; }
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet { get; } = new TestParameterSet();
        public IDeviceObject GetDeviceObject() => Device;
    }

    public class TestDevice : IDeviceObject, IConnectorCollection
    {
        public const int KNX_TYPE = 0xF0;
        readonly List<IConnector> _connectors = new List<IConnector>();

        public TestDevice(int type, string id)
        {
            DeviceIdentification = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(type, id, "1.0.0.0");
        }

        /// <summary>A KNX coupler: its connector to the controller has the coupler module type; <paramref name="maxObjects"/> slots.</summary>
        public static TestDevice Coupler(int maxObjects)
        {
            var device = new TestDevice(KNX_TYPE, "knx");
            device.Add(ConnectorRole.Child, KNX_TYPE);
            device.KnxParameters.AddParameter(20000001, "MaxObjects", AccessRight.Read, AccessRight.Read, ChannelType.None, "UDINT").Value = maxObjects.ToString();
            device.KnxParameters.AddParameter(20000010, "Identification", AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "ULINT").Value = "123456789";
            return device;
        }

        public TestConnector Add(ConnectorRole role, int moduleType)
        {
            var connector = new TestConnector(this, role, moduleType);
            _connectors.Add(connector);
            return connector;
        }

        public TestConnector KnxConnector => _connectors.OfType<TestConnector>().First(c => c.ModuleType == KNX_TYPE);
        public TestParameterSet KnxParameters => (TestParameterSet)KnxConnector.HostParameterSet;

        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors => this;
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;

        public IConnector this[int nIndex] => _connectors[nIndex];
        public int Count => _connectors.Count;
        public object SyncRoot => _connectors;
        public bool IsSynchronized => false;
        public void CopyTo(Array array, int index) => ((ICollection)_connectors).CopyTo(array, index);
        public IEnumerator GetEnumerator() => _connectors.GetEnumerator();
    }

    public class TestEditorFrame : IConnectorEditorFrame
    {
        readonly TestConnector _connector;
        public TestEditorFrame(TestConnector connector) { _connector = connector; }
        /// <summary>When set, the connector cannot be got (e.g. another user holds it) and this is thrown.</summary>
        public Exception Failure { get; set; }
        public event ParameterChangedEventHandler ParameterChanged;
        public IConnector GetConnector(int nConnectorId, bool bToModify) => Failure != null ? throw Failure : _connector;
        public IDeviceObject GetAssociatedDeviceObject(bool bToModify) => _connector.Device;
        public IBaseDeviceEditor Editor => null;
        public event EventHandler OnlineStateChanged { add { } remove { } }
    }

    public class TestDeviceDescription : IDeviceDescription
    {
        public TestDeviceDescription(int type) { DeviceIdentification = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(type, "knx", "1.0.0.0"); }
        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
        public bool AllowTopLevel => false;
        public bool HideInCatalogue => false;
    }

    public class RecordingMessageService : IMessageService
    {
        public readonly List<string> Messages = new List<string>();
        public void Error(string stMessage) { Messages.Add("error: " + stMessage); }
        public void Warning(string stMessage) { Messages.Add("warning: " + stMessage); }
        public void Information(string stMessage) { Messages.Add("information: " + stMessage); }
        public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Messages.Add("prompt: " + stMessage); return defaultResult; }
        public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = null; return Prompt(stMessage, choice, defaultResult); }
    }

    public static class Host
    {
        static bool s_bStarted;

        /// <summary>Starts the host once (as the program does) and gives it a fresh message service.</summary>
        public static RecordingMessageService Start()
        {
            if (!s_bStarted)
                ComponentManager.Singleton.CreateSystemInstances(null);
            s_bStarted = true;
            var messages = new RecordingMessageService();
            ((IEngine2)SystemInstances.Engine).SetMessageService(messages);
            return messages;
        }

        public static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        public static Guid Add(int handle, Guid parent, IObject obj, string name) => ObjectMgr.AddObject(handle, parent, Guid.NewGuid(), obj, name, -1);

        public static IProject NewProject() => SystemInstances.Engine.Projects.CreateProject(System.IO.Path.Combine(System.IO.Path.GetTempPath(), "knx-" + Guid.NewGuid().ToString("N") + ".project"), true);
    }
}
