using System;
using System.Collections.Generic;
using System.Linq;
using CodeBase.DeviceBinding;
using CodeBase.Messages;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.Verifiers;
using Xunit;

namespace Protocols.Tests
{
    public class ConstraintsTests
    {
        [Fact]
        public void BeforeCompileASecondDeviceListeningOnTheSamePortOfOneEthernetInterfaceIsAnError()
        {
            var project = new Project();
            Guid ethernet = project.Add(project.Plc, new EthernetConnector(), "NET1");
            Guid first = project.Add(ethernet, new ListenDevice(), "Server1");
            Guid second = project.Add(ethernet, new ListenDevice(), "Server2");
            Guid elsewhere = project.Add(project.Plc, new ListenDevice(), "Server3");
            ComponentManager.Singleton.GetSystemInstance<IStoreListenDeviceBinding>().Add(typeof(ListenBinding));
            CompilationMessageStore.ClearMessages();

            SystemInstances.LanguageModelMgr.Compile(project.Application);

            IMessage[] messages = CompilationMessageStore.GetMessages().Where(m => new[] { first, second, elsewhere }.Contains(m.ObjectGuid)).ToArray();
            IMessage message = Assert.Single(messages);
            Assert.Equal(second, message.ObjectGuid);
            Assert.Equal(Severity.Error, message.Severity);
            Assert.Contains("'Server1'", message.Text);
        }
    }

    /// <summary>Gives the interface name of the Ethernet connectors, as an OEM's customization does.</summary>
    [TypeGuid("{2c6d8e41-5b7a-4f3e-9a21-213000000001}")]
    public class TestOemCustomization : IOEMCustomizationProvider
    {
        public object GetValue(string stSection, string stKey) => HasValue(stSection, stKey) ? "TestEthernet" : null;

        public bool HasValue(string stSection, string stKey) => stSection == "Connectors" && stKey == "EthernetInterfaceName";
    }

    /// <summary>A device listening on TCP port 2404.</summary>
    [DeviceBind("LISTEN", "")]
    [ConnectorBind("TestBus")]
    public class ListenBinding : IDeviceBinding, IListenVerifier
    {
        public IMetaObject MetaObject { get; private set; }

        public void SetDeviceBinding(IMetaObject metaObject) => MetaObject = metaObject;

        public IEnumerable<ListenDescription> GetListenPorts()
        {
            yield return new ListenDescription { Protocol = "TCP", Port = 2404, PositionId = 1 };
        }
    }

    public class ListenDevice : IDeviceObject
    {
        readonly NoConnectors connectors = new NoConnectors();

        public ListenDevice()
        {
            connectors.Add(new TestConnector { Owner = this, Interface = "TestBus" });
        }

        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; } = Project.Device(100, "LISTEN");
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors => connectors;
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }

    public class TestConnector : IConnector
    {
        public IDeviceObject Owner;
        public int ConnectorId => 1;
        public int HostPath => -1;
        public int ModuleType => 0;
        public string Interface { get; set; }
        public string VisibleInterfaceName => Interface;
        public ConnectorRole ConnectorRole => default(ConnectorRole);
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet => null;
        public IDeviceObject GetDeviceObject() => Owner;
    }

    /// <summary>An Ethernet interface of the controller (an explicit connector in the tree).</summary>
    public class EthernetConnector : TestConnector, IExplicitConnector
    {
        public EthernetConnector()
        {
            Interface = "TestEthernet";
        }

        public IMetaObject MetaObject { get; set; }
    }
}
