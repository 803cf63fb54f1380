using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace PELTELOR.ElreVia.DeviceEditorCANbus.Tests
{
    /// <summary>The CAN bus device update plug-ins as the host's device update gets them from the component model.</summary>
    public class DeviceUpdateTests
    {
        const int CANOPEN_MANAGER = 16;
        const int REMOTE_DEVICE = 18;
        const long PDO_1400_SUB1 = 0x1400010L;
        const long PDO_1400_SUB2 = 0x1400020L;
        const long PDO_1401_SUB1 = 0x1401010L;
        const long IDENTITY_1018_SUB1 = 0x11018010L;

        static readonly Guid CatalogFilter = new Guid("{459C7B6C-08E5-4489-BAFD-A09C05455EDB}");
        static readonly Guid ParameterFactory = new Guid("{A61B7013-5FE5-4c6c-9E9D-9DFBD4019478}");
        static readonly Guid DeviceIDProvider = new Guid("{F6124E20-9071-4129-9582-B8654AC9FE84}");

        class Identification : IDeviceIdentification
        {
            public int Type { get; set; }
            public string Id { get; set; }
            public string Version { get; set; }
        }

        class Parameter : IParameter8, IDataElement8
        {
            public long Id { get; set; }
            public ChannelType ChannelType => default(ChannelType);
            public string Value { get; set; }
            public string DefaultValue { get; set; }
            public string VisibleName => Id.ToString();
            public bool HasSubElements => false;
            public IDataElementCollection SubElements => null;
            public IDataElement this[string stIdentifier] => null;
            public AccessRight Access = AccessRight.ReadWrite;
            public AccessRight GetAccessRight(bool bOnline) => Access;
            public bool Download { get; set; } = true;
            public void SetDownload(bool bDownload) => Download = bDownload;
            public void SetAccessRight(bool bOnline, AccessRight accessRight) => Access = accessRight;
            public void SetDefaultValue(string stDefaultValue) => DefaultValue = stDefaultValue;
            public void SetMinValue(string stValue) => throw new NotSupportedException();
            public void SetMaxValue(string stValue) => throw new NotSupportedException();
            public void SetName(IStringRef name) => throw new NotSupportedException();
            public void SetDescription(IStringRef description) => throw new NotSupportedException();
            public string UserComment { get; set; }
        }

        class ParameterSet : List<IParameter>, IParameterSet
        {
            public bool Contains(long lId) => GetParameter(lId) != null;
            public IParameter GetParameter(long lId) => this.FirstOrDefault(p => p.Id == lId);
            public void RemoveParameter(long lId) => RemoveAll(p => p.Id == lId);
            public IParameter AddParameter(long lId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType) => throw new NotSupportedException();
        }

        class Connector : IConnector
        {
            public Device Device;
            public int ConnectorId => 0;
            public int HostPath => -1;
            public int ModuleType { get; set; }
            public string Interface => "CANopen";
            public string VisibleInterfaceName => Interface;
            public ConnectorRole ConnectorRole => ConnectorRole.Child;
            public bool IsExplicit => false;
            public IParameterSet HostParameterSet { get; } = new ParameterSet();
            public IDeviceObject GetDeviceObject() => Device;
        }

        class Connectors : List<IConnector>, IConnectorCollection
        {
        }

        class Device : IDeviceObject5
        {
            public Device(int nType, string stId) { DeviceIdentification = new Identification { Type = nType, Id = stId, Version = "1.0.0.0" }; }
            public IMetaObject MetaObject { get; set; }
            public IDeviceIdentification DeviceIdentification { get; }
            public IDeviceIdentification DeviceIdentificationNoSimulation => DeviceIdentification;
            public bool SimulationMode => false;
            public IDeviceInfo DeviceInfo => null;
            public IConnectorCollection Connectors { get; } = new Connectors();
            public IParameterSet DeviceParameterSet { get; } = new ParameterSet();
            public IDriverInfo DriverInfo => null;
            public ICommunicationSettings CommunicationSettings => null;
            public bool Disable { get; set; }
        }

        class Description : IDeviceDescription
        {
            public Description(int nType, string stId) { DeviceIdentification = new Identification { Type = nType, Id = stId, Version = "2.0.0.0" }; }
            public IDeviceIdentification DeviceIdentification { get; }
            public IDeviceInfo DeviceInfo => null;
            public bool AllowTopLevel => false;
            public bool HideInCatalogue => false;
        }

        class AnsweringMessageService : IMessageService
        {
            public PromptResult Answer;
            public readonly List<string> Prompts = new List<string>();
            public void Error(string stMessage) { }
            public void Warning(string stMessage) { }
            public void Information(string stMessage) { }
            public PromptResult Prompt(string stMessage, PromptChoice choice, PromptResult defaultResult) { Prompts.Add(stMessage); return Answer; }
            public PromptResult Prompt(string stMessage, object[] items, PromptChoice choice, PromptResult defaultResult, out bool[] selection) { selection = null; return Answer; }
        }

        static readonly int s_nProject;
        static readonly AnsweringMessageService s_messages = new AnsweringMessageService();

        static DeviceUpdateTests()
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            ((IEngine2)SystemInstances.Engine).SetMessageService(s_messages);
            s_nProject = SystemInstances.Engine.Projects.CreateProject(System.IO.Path.Combine(System.IO.Path.GetTempPath(), Guid.NewGuid() + ".project"), false).Handle;
        }

        /// <summary>A CANopen manager with one slave below it that has a receive PDO (0x1400) on its connector.</summary>
        static Guid AddSlave(out Device manager, out Device slave, out Connector connector)
        {
            IObjectManager objectMgr = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            manager = new Device(CANOPEN_MANAGER, "Manager");
            Guid gdManager = objectMgr.AddObject(s_nProject, Guid.Empty, Guid.NewGuid(), manager, "Manager", -1);
            slave = new Device(REMOTE_DEVICE, "0x0000001A_0x00000100");
            connector = new Connector { Device = slave, ModuleType = REMOTE_DEVICE };
            ((ParameterSet)connector.HostParameterSet).Add(new Parameter { Id = PDO_1400_SUB1, Value = "16#200" });
            ((Connectors)slave.Connectors).Add(connector);
            return objectMgr.AddObject(s_nProject, gdManager, Guid.NewGuid(), slave, "Slave", -1);
        }

        [Fact]
        public void CatalogueOffersOnlyVersionsOfTheSameSlaveWhenTheControllerAllowsOnlyVersionUpdates()
        {
            Guid gdSlave = AddSlave(out Device manager, out _, out _);
            var targetSettings = (TargetSettingsManager)ComponentManager.Singleton.GetSystemInstance<ITargetSettingsManager>();
            targetSettings.GetOrAddTargetSettings(manager.DeviceIdentification).SetValue("networkconfiguration\\canopen\\update-only-device-version", "true");
            IMetaObjectStub mos = ComponentManager.Singleton.GetSystemInstance<IObjectManager>().GetMetaObjectStub(s_nProject, gdSlave);

            var filter = ComponentManager.Singleton.CreateInstance<IDeviceCatalogueFactory>(CatalogFilter);

            Assert.True(filter.Match(mos, new Description(REMOTE_DEVICE, "0x1a_0x100"), null, out bool bHideSameDevice));
            Assert.False(bHideSameDevice);
            Assert.True(filter.Match(mos, new Description(REMOTE_DEVICE, "0x1a_0x200"), null, out bool bHideOtherDevice));
            Assert.True(bHideOtherDevice);
            Assert.True(filter.Match(mos, new Description(CANOPEN_MANAGER, "0x1a_0x100"), null, out bool bHideOtherType));
            Assert.True(bHideOtherType);
        }

        [Fact]
        public void UpdateKeepsTheUsersPdosTakesTheNewIdentityAndTargetsTheSameDevice()
        {
            Guid gdSlave = AddSlave(out _, out Device slave, out Connector connector);
            s_messages.Answer = PromptResult.Yes;
            var factory = ComponentManager.Singleton.CreateInstance<IUpdateDeviceParametersFactory>(ParameterFactory);

            Assert.True(factory.GetMatch(slave, connector));
            factory.StartUpdateParameters(slave, connector);
            var oldIdentity = new Parameter { Id = IDENTITY_1018_SUB1, Value = "16#1", Access = AccessRight.ReadWrite };
            var newIdentity = new Parameter { Id = IDENTITY_1018_SUB1, Value = "16#2", DefaultValue = "16#2", Access = AccessRight.Read, Download = false };
            bool bDefaultMerge = factory.MergeParameter(connector.HostParameterSet, oldIdentity, newIdentity);

            Assert.Contains(s_messages.Prompts, p => p.Contains("'Slave'"));
            // The slave's PDO 0x1400 stays as the user configured it; a PDO the old description lacked is added.
            Assert.False(factory.AddParameter(connector.HostParameterSet, new Parameter { Id = PDO_1400_SUB2 }));
            Assert.True(factory.AddParameter(connector.HostParameterSet, new Parameter { Id = PDO_1401_SUB1 }));
            Assert.False(bDefaultMerge);
            Assert.Equal(new object[] { "16#2", "16#2", AccessRight.Read, false }, new object[] { oldIdentity.Value, oldIdentity.DefaultValue, oldIdentity.Access, oldIdentity.Download });

            var idProvider = ComponentManager.Singleton.CreateInstance<IUpdateDeviceIDProvider>(DeviceIDProvider);
            var sameDevice = new Identification { Type = REMOTE_DEVICE, Id = "0x1A_0x100", Version = "2.0.0.0" };
            Assert.Same(sameDevice, idProvider.GetTargetDeviceID(s_nProject, gdSlave, sameDevice));
            Assert.Null(idProvider.GetTargetDeviceID(s_nProject, gdSlave, new Identification { Type = REMOTE_DEVICE, Id = "0x1A_0x101", Version = "2.0.0.0" }));
        }

        [Fact]
        public void UpdateWithoutKeepingSettingsDropsThePdosOfTheSlave()
        {
            AddSlave(out _, out Device slave, out Connector connector);
            ((ParameterSet)connector.HostParameterSet).Add(new Parameter { Id = IDENTITY_1018_SUB1 });
            s_messages.Answer = PromptResult.No;
            var factory = ComponentManager.Singleton.CreateInstance<IUpdateDeviceParametersFactory>(ParameterFactory);

            factory.StartUpdateParameters(slave, connector);

            Assert.Equal(new[] { IDENTITY_1018_SUB1 }, connector.HostParameterSet.Cast<IParameter>().Select(p => p.Id));
        }
    }
}
