using System;
using System.Collections.Generic;
using System.Linq;
using CodeObject;
using NextoSet;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using Protocols.Diagnostic;
using Xunit;

namespace Hadron.Tests
{
    public class HadronTests
    {
        static readonly Lazy<bool> Started = new Lazy<bool>(() =>
        {
            ComponentManager.Singleton.CreateSystemInstances(null);
            return true;
        });

        /// <summary>The host creates its system instances once.</summary>
        internal static void Start() => _ = Started.Value;

        [Fact]
        public void AChangedIec61850ServerOfAHadronControllerHasItsCodeGeneratedAtTheNextCompile()
        {
            Start();
            IProjects projects = SystemInstances.Engine.Projects;
            int handle = projects.CreateProject("hadron" + Guid.NewGuid().ToString("N") + ".project", true).Handle;
            IMetaObjectStub plc = AddPlc(handle, "HX-T");
            Guid application = SystemInstances.ObjectMgr.AddObject(handle, plc.ObjectGuid, Guid.NewGuid(), new TestObject(), "Application", -1);
            projects.PrimaryProject.ActiveApplication = application;
            Guid oldTask = SystemInstances.ObjectMgr.AddObject(handle, application, Guid.NewGuid(), new TestObject(), "IEC61850Task1", -1);
            TestGenerateCommand.Executed = 0;

            SystemInstances.LanguageModelMgr.Compile(application);
            Assert.False(SystemInstances.ObjectMgr.ExistsObject(handle, oldTask));
            Assert.Equal(0, TestGenerateCommand.Executed);

            var server = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(100, "160E 0001", "1.0.0.0");
            SystemInstances.ObjectMgr.AddObject(handle, plc.ObjectGuid, Guid.NewGuid(), new TestDevice(server), "IEC61850_Server", -1);
            Guid task = SystemInstances.ObjectMgr.AddObject(handle, application, Guid.NewGuid(), new TestObject(), "IEC61850Task2", -1);
            SystemInstances.LanguageModelMgr.Compile(application);
            SystemInstances.LanguageModelMgr.Compile(application);
            Assert.Equal(1, TestGenerateCommand.Executed);

            var refused = Assert.ThrowsAny<Exception>(() => SystemInstances.ObjectMgr.RenameObject(handle, task, "MyTask"));
            Assert.Contains("IEC 61850", refused.Message);
        }

        [Fact]
        public void TheDiagnosticsProvidersAnswerForTheHadronControllersAndTheCategoriesFormTheirTree()
        {
            Start();
            int handle = SystemInstances.Engine.Projects.CreateProject("hadron" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
            IMetaObjectStub hadron = AddPlc(handle, "HX-T");
            IMetaObjectStub other = AddPlc(handle, "OTHER");

            var server = ComponentManager.Singleton.CreateInstance<IServerDiagnosticProvider>(new Guid("{315B1B55-4933-47B4-BB00-44D517B0A885}"));
            var separated = ComponentManager.Singleton.CreateInstance<ISeparatedDiagnosticVariable>(new Guid("D68735B0-7D78-4A94-A3D8-2832EA2B0CC5"));
            var form = ComponentManager.Singleton.CreateInstance<IDiagnosticVariableFormPluginProvider>(new Guid("{d565efdb-280f-42ae-aeb9-da3245701b2f}"));
            Assert.True(server.IsSystemDiagnostic(hadron));
            Assert.False(server.IsSystemDiagnostic(other));
            Assert.True(separated.IsMatch(CodeObject.Devicer.GetDeviceIdentification(hadron)));
            Assert.False(separated.IsMatch(CodeObject.Devicer.GetDeviceIdentification(other)));
            Assert.Equal(DiagnosticKind.Symbolic, form.DiagnosticKind);
            var symbolic = ComponentManager.Singleton.CreateInstance<Waa.DiagramEditor.INextoDiagnosticProvider>(new Guid("D201D2D3-F923-42AE-8543-AA26DBF75071"));
            Assert.True(symbolic.UseSymbolicDiagnostic(CodeObject.Devicer.GetDeviceIdentification(hadron)));
            Assert.False(symbolic.UseSymbolicDiagnostic(CodeObject.Devicer.GetDeviceIdentification(other)));

            var client = ComponentManager.Singleton.CreateInstance<IDeviceCategory>(new Guid("{65f034e2-8acc-422a-a530-7ffd984d6fbb}"));
            var ethernet = ComponentManager.Singleton.CreateInstance<IDeviceCategory>(client.ParentDeviceCategory);
            var dnp3 = ComponentManager.Singleton.CreateInstance<IDeviceCategory>(ethernet.ParentDeviceCategory);
            Assert.Equal(new[] { "DNP3 Server", "DNP3 Ethernet", "DNP3" }, new[] { client.Name, ethernet.Name, dnp3.Name });
        }

        static IMetaObjectStub AddPlc(int handle, string id)
        {
            var identification = ComponentManager.Singleton.GetSystemInstance<IDeviceRepository>().CreateDeviceIdentification(4096, id, "1.0.0.0");
            Guid guid = SystemInstances.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), new TestDevice(identification), id, -1);
            return SystemInstances.ObjectMgr.GetMetaObjectStub(handle, guid);
        }
    }

    /// <summary>Stands for the IEC 61850 editor's code generation command (part 170, not in the build).</summary>
    [TypeGuid("{A77B75B1-BBE3-4961-80DB-C65BF2A3E716}")]
    public class TestGenerateCommand : PELTELOR.ElreVia.Core.Commands.ICommand
    {
        public static int Executed;

        public Guid Category => Guid.Empty;
        public string Name => "Generate IEC 61850 code";
        public string Description => Name;
        public string ToolTipText => Name;
        public System.Drawing.Icon SmallIcon => null;
        public System.Drawing.Icon LargeIcon => null;
        public string[] BatchCommand => new[] { "iec61850", "generate" };
        public string[] CreateBatchArguments() => new string[0];
        public void ExecuteBatch(string[] arguments) => Executed++;
        public void AddedToUI() { }
        public void RemovedFromUI() { }
    }

    public class TestObject : IObject
    {
        public IMetaObject MetaObject { get; set; }
    }

    public class TestHXTag : INextoHXTag
    {
    }

    /// <summary>The Hadron family of the test: controller HX-T, its CPU the device "074B HX3040" below it (its bus and modules are of no matter here).</summary>
    [TypeGuid("{5b0e2d71-8c3a-4f19-b6d4-166000000001}")]
    public class TestHXDefinitionProvider : INextoSetDefinitionProvider, INextoSetMatchCriteria, INextoSetAccesses, IDependencyInjectable
    {
        [InjectSingleInstance(Shared = true)]
        public ISharedSingleInstanceProvider<INextoSetFactory> Factory { get; set; }

        public void InjectionComplete()
        {
        }

        public IEnumerable<INextoSetDefinition> GetDefinitions()
        {
            yield return Factory.Value.CreateDefinition(new TestHXTag(), this, this, Factory.Value.CreateService(new TargetCpuPair[0]));
        }

        public bool IsTargetDevice(IDeviceIdentification deviceIdentification) => deviceIdentification.Type == 4096 && deviceIdentification.Id == "HX-T";
        public bool IsBusDevice(IDeviceIdentification deviceIdentification) => false;
        public bool IsCpuDevice(IDeviceIdentification deviceIdentification) => deviceIdentification.Id == "074B HX3040";
        public bool IsModuleDevice(IDeviceIdentification deviceIdentification) => false;
        public IMetaObjectStub GetBusDevice(IMetaObjectStub plcStub) => null;
        public IMetaObjectStub GetCpuDevice(IMetaObjectStub plcStub) =>
            plcStub?.GetChildren<IDeviceObject>(c => IsCpuDevice(CodeObject.Devicer.GetDeviceIdentification(c))).FirstOrDefault();
        public IEnumerable<IMetaObjectStub> GetModuleDevices(IMetaObjectStub plcStub) => Enumerable.Empty<IMetaObjectStub>();
    }

    public class TestDevice : IDeviceObject
    {
        public TestDevice(IDeviceIdentification identification)
        {
            DeviceIdentification = identification;
        }

        public IMetaObject MetaObject { get; set; }
        public IDeviceIdentification DeviceIdentification { get; }
        public IDeviceInfo DeviceInfo => null;
        public IConnectorCollection Connectors { get; } = new NoConnectors();
        public IParameterSet DeviceParameterSet => null;
        public bool Disable { get; set; }
        public ICommunicationSettings CommunicationSettings => null;
    }

    /// <summary>A device's connectors: none.</summary>
    public class NoConnectors : List<IConnector>, IConnectorCollection
    {
    }
}
