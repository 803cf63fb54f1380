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

namespace SafetyToolOem.Tests
{
    /// <summary>Devices, connectors and parameters the tests put into projects (the test's own object types).</summary>
    public class TestDevice : IDeviceObject
    {
        public TestDevice(int type, string id)
        {
            DeviceIdentification = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(type, id, "1.0.0.0");
        }

        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors => null;
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }

    public class TestSlot : TestDevice, ISlotDeviceObject
    {
        public TestSlot() : base(0, "slot") { }
    }

    public class TestParameter : IParameter
    {
        public TestParameter(long id, string value) { Id = id; Value = value; }
        public long Id { get; }
        public ChannelType ChannelType => default(ChannelType);
        public string Value { get; set; }
        public string DefaultValue => null;
        public string VisibleName => "Address";
        public bool HasSubElements => false;
        public IDataElementCollection SubElements => null;
        public IDataElement this[string stIdentifier] => throw new System.Collections.Generic.KeyNotFoundException(stIdentifier);
        public AccessRight GetAccessRight(bool bOnline) => AccessRight.ReadWrite;
        public bool Download => true;
    }

    public class TestParameterSet : IParameterSet
    {
        readonly List<IParameter> _parameters = new List<IParameter>();
        public TestParameterSet(params IParameter[] parameters) { _parameters.AddRange(parameters); }
        public int Count => _parameters.Count;
        public IParameter this[int nIndex] => _parameters[nIndex];
        public bool Contains(long lParameterId) => _parameters.Any(p => p.Id == lParameterId);
        public IParameter GetParameter(long lParameterId) => _parameters.FirstOrDefault(p => p.Id == lParameterId);
        public void RemoveParameter(long lParameterId) => _parameters.RemoveAll(p => p.Id == lParameterId);
        public IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType) => throw new NotSupportedException();
        public IEnumerator GetEnumerator() => _parameters.GetEnumerator();
    }

    public class TestConnector : IConnector
    {
        public TestConnector(ConnectorRole role, int moduleType, string itf, IParameterSet parameters)
        {
            ConnectorRole = role;
            ModuleType = moduleType;
            Interface = itf;
            HostParameterSet = parameters;
        }

        public int ConnectorId => 1;
        public int HostPath => -1;
        public int ModuleType { get; }
        public string Interface { get; }
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole { get; }
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet { get; }
        public IDeviceObject GetDeviceObject() => null;
    }

    public class TestEditorFrame : IConnectorEditorFrame
    {
        readonly IConnector _connector;
        public TestEditorFrame(IConnector connector) { _connector = connector; }
        public event ParameterChangedEventHandler ParameterChanged;
        public IConnector GetConnector(int nConnectorId, bool bToModify) => _connector;
        public IDeviceObject GetAssociatedDeviceObject(bool bToModify) => _connector.GetDeviceObject();
        public IBaseDeviceEditor Editor => null;
        public event EventHandler OnlineStateChanged { add { } remove { } }
        public void RaiseParameterChanged(IParameter parameter) => ParameterChanged?.Invoke(this, new ParameterChangedEventArgs(parameter));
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

        /// <summary>The folder of this run's device repository (the program's device repository reads it: set at the start).</summary>
        public static readonly string Repository = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "devrepo230-" + Guid.NewGuid().ToString("N"));

        /// <summary>Starts the host once (as the program does, its device repository in a folder of this run) and gives it a fresh message service.</summary>
        public static RecordingMessageService Start()
        {
            if (!s_bStarted)
            {
                ComponentManager.Singleton.CreateSystemInstances(null);
                var entry = new ArrayList { "Test Repository", new Uri(Repository).ToString(), "True" };
                SystemInstances.OptionStorage.GetRootKey(PELTELOR.ElreVia.Core.Options.OptionRoot.LocalMachine).CreateSubKey("{A7749CBB-5959-468e-90E4-DA809585CDE3}")["DeviceRepositories"] = new ArrayList { entry };
                AppDomain.CurrentDomain.DomainUnload += (s, e) => { try { System.IO.Directory.Delete(Repository, true); } catch (System.IO.IOException) { } };
            }
            s_bStarted = true;
            var messages = new RecordingMessageService();
            ((IEngine2)SystemInstances.Engine).SetMessageService(messages);
            return messages;
        }

        public static IObjectManager ObjectMgr => ComponentManager.Singleton.GetSystemInstance<IObjectManager>();

        public static Guid Add(int handle, Guid parent, IObject obj, string name)
        {
            return ObjectMgr.AddObject(handle, parent, Guid.NewGuid(), obj, name, -1);
        }

        public static T Create<T>() where T : class
        {
            return ComponentManager.Singleton.CreateInstance<T>(ComponentManager.Singleton.PlugInCache.GetTypes(typeof(T).FullName).Single());
        }
    }
}
