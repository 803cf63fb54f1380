using System;
using System.Collections.Generic;
using System.IO;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PouObject;
using PELTELOR.ElreVia.TaskConfig;
using Xunit;

namespace PelreLin.FwPkg.Update.Tests
{
    /// <summary>
    /// The compile check of 053 (FoETaskValidator): a controller whose I/O driver needs the FoE task must find that task in the
    /// active application's task configuration. The controller, its connector and driver, the application and the task are the
    /// tests' own objects in the host's object manager.
    /// </summary>
    public class FoETaskCheckTests
    {
        static readonly Guid FOE_TASK_VALIDATOR = new Guid("{BB90FA2A-A218-47F2-A06B-F393AC80A34B}");

        class Plain : IObject
        {
            public IMetaObject MetaObject { get; set; }
        }

        class Task : ITaskObject
        {
            internal Task(string name) { Name = name; }
            public IMetaObject MetaObject { get; set; }
            public IParamInstanceList EventParameters => null;
            public IParamInstanceList IntervalParameters => null;
            public IParamInstanceList ExternalEventParameters => null;
            public IParamInstanceList FreewheelingParameters => null;
            public string Name { get; }
            public KindOfTask KindOf { get; set; }
            public string Interval { get; set; }
            public string IntervalUnit { get; set; }
            public string Priority { get; set; }
            public string ExternalEvent { get; set; }
            public IPouObjectList POUs => null;
            public IPouObject CreatePOU(string stName) => throw new NotSupportedException();
            public IWatchdog Watchdog => null;
        }

        class Driver : IDriverInfo14
        {
            internal Driver(params string[] tasks) { RequiredTaskNames = tasks; }
            public string[] RequiredTaskNames { get; }
            public IRequiredLibsList RequiredLibs => null;
            public string BusCycleTask => string.Empty;
            public bool NeedsBusCycle => false;
            public Guid IoApplication => Guid.Empty;
            public bool DeviceScanSupported => false;
            public Guid BusCycleTaskGuid { get; set; }
            public bool UpdateIOsInStop { get; set; }
            public bool CreateForceVariables => false;
            public bool EnableDiagnosis { get; set; }
        }

        class Connector : IConnector2
        {
            internal Controller Device;
            internal IDriverInfo Driver;
            public int ConnectorId => 1;
            public int HostPath => -1;
            public int ModuleType => 0;
            public string Interface => "EtherCAT";
            public string VisibleInterfaceName => Interface;
            public ConnectorRole ConnectorRole => ConnectorRole.Parent;
            public bool IsExplicit => false;
            public IParameterSet HostParameterSet => null;
            public IDeviceObject GetDeviceObject() => Device;
            public bool NeedsBusCycle => false;
            public ICustomItemList CustomItems => null;
            public IAdapterList Adapters => null;
            public IDriverInfo DriverInfo => Driver;
        }

        class Connectors : List<IConnector>, IConnectorCollection
        {
        }

        class Controller : IDeviceObject5
        {
            public IMetaObject MetaObject { get; set; }
            public IDeviceIdentification DeviceIdentification => DeviceIdentificationNoSimulation;
            public IDeviceIdentification DeviceIdentificationNoSimulation { get; set; }
            public bool SimulationMode => false;
            public IDeviceInfo DeviceInfo => null;
            public IConnectorCollection Connectors { get; } = new Connectors();
            public IParameterSet DeviceParameterSet => null;
            public IDriverInfo DriverInfo => null;
            public ICommunicationSettings CommunicationSettings => null;
            public bool Disable { get; set; }
        }

        [Fact]
        public void ControllerWhoseDriverNeedsTheFoETaskPassesOnlyWithThatTaskInTheApplication()
        {
            Host.Start();
            string location = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(location);
            IProject project = SystemInstances.Engine.Projects.CreateProject(location, "Machine", ProjectAttributes.Primary);
            var objects = ComponentManager.Singleton.GetSystemInstance<IObjectManager>();
            Guid application = objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), new Plain(), "Application", -1);
            project.ActiveApplication = application;
            objects.AddObject(project.Handle, application, Guid.NewGuid(), new Task("MainTask"), "MainTask", -1);

            var controller = new Controller();
            var ids = ComponentManager.Singleton.CreateInstance<PelreLin.FenlaRex.Devices.Interface.IDiaDeviceIdentificationFactory>(new Guid("{F5282349-ABBD-4A9C-AB99-6112B7D0B0BB}"));
            controller.DeviceIdentificationNoSimulation = ids.Create(4096, "7002 0001", "1.0.0.0", PelreLin.FenlaRex.Devices.Interface.ProductType.Plc, string.Empty, string.Empty, string.Empty);
            ((Connectors)controller.Connectors).Add(new Connector { Device = controller, Driver = new Driver("EtherCAT_Task", "FoETask") });
            objects.AddObject(project.Handle, Guid.Empty, Guid.NewGuid(), controller, "Controller", -1);
            var validator = ComponentManager.Singleton.CreateInstance<ICompileValidator>(FOE_TASK_VALIDATOR);

            Assert.False(validator.ValidateAfterCompile(controller, null));
            objects.AddObject(project.Handle, application, Guid.NewGuid(), new Task("FoETask"), "FoETask", -1);
            Assert.True(validator.ValidateAfterCompile(controller, null));
        }
    }
}
