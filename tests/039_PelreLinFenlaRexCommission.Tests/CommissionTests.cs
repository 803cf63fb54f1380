using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using Xunit;
using StandInLanguageModelManager = PELTELOR.ElreVia.StandIn.LanguageModelManager;

namespace PelreLin.FenlaRex.Commission.Tests
{
    /// <summary>The jobs of 039, through its classes as the component model gives them to the host.</summary>
    public class CommissionTests
    {
        const string LIST = "_delta_comm_dd9bf0fc_de86_4192_846a_f36c2b551e65";
        static readonly Guid EDITOR_FACTORY = new Guid("{202E2271-6165-4DCD-B096-63B2528B7E40}");

        static ICommissioningObjectManager Manager =>
            (ICommissioningObjectManager)ComponentManager.Singleton.GetSystemInstance("PelreLin.FenlaRex.Commission.ICommissioningObjectManager");

        static StandInLanguageModelManager LanguageModelMgr =>
            (StandInLanguageModelManager)ComponentManager.Singleton.GetSystemInstance<ILanguageModelManager>();

        /// <summary>A controller with the hidden application of online configuration mode under it.</summary>
        static Guid ControllerInOnlineConfigMode(int nProject, string stName, out Guid gdApp)
        {
            Guid plc = Host.AddDevice(nProject, Guid.Empty, Host.PLC_TYPE, Host.PLC_ID, stName);
            gdApp = SystemInstances.ObjectMgr.AddObject(nProject, plc, Guid.NewGuid(), new HiddenApplicationObject(), "HiddenOnlineConfigModeApp_" + stName, -1);
            return plc;
        }

        static LanguageModelProvider ProviderOf(Guid gdApp)
        {
            return LanguageModelMgr.StructuredProviders.OfType<LanguageModelProvider>().LastOrDefault(p => Equals(AppOf(p), gdApp));
        }

        static object AppOf(LanguageModelProvider provider)
        {
            return typeof(LanguageModelProvider).GetField("_appGuid", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(provider);
        }

        [Fact]
        public void Compile_GeneratesTheCommissioningCodeOfTheLoadCellsOfTheController()
        {
            var project = Host.NewProject();
            Guid plc = ControllerInOnlineConfigMode(project.Handle, "PLC", out Guid gdApp);
            Guid task = Guid.NewGuid();
            Guid lc = Host.AddDevice(project.Handle, plc, Host.LC_TYPE, Host.LC_ID, "LC1");
            Host.SetBusTask(project.Handle, lc, task);
            Guid other = ControllerInOnlineConfigMode(project.Handle, "PLC2", out _);
            Host.AddDevice(project.Handle, other, Host.LC_TYPE, Host.LC_ID, "LC2");

            LanguageModelMgr.Compile(gdApp);

            var log = new List<string>();
            ProviderOf(gdApp).GetStructuredLanguageModel(Recorder.NewBuilder(log));
            Assert.Contains(log, l => l.StartsWith("CreateGlobVarlist(" + LIST + ","));
            Assert.Contains("ParseType(LoadCell.LC_COMMISSION)", log);
            Assert.Contains("CreateSimpleVariableDeclarationStatement(null, LC1, node)", log);
            Assert.Contains("ParseSTSnippet(" + LIST + ".LC1.Cycle();)", log);
            Assert.Contains("ParseSTSnippet(" + LIST + ".LC1.Init();)", log);
            Assert.Contains("set_Slot(10000)", log);
            Assert.Contains("set_TaskReference(" + task + ")", log);
            Assert.DoesNotContain(log, l => l.Contains("LC2"));
        }

        [Fact]
        public void CommissioningObjects_FollowTheProjectAndOnlyHiddenApplicationsGetCode()
        {
            var project = Host.NewProject();
            Guid plc = ControllerInOnlineConfigMode(project.Handle, "PLC", out Guid gdApp);
            Guid first = Host.AddDevice(project.Handle, plc, Host.LC_TYPE, Host.LC_ID, "LC1");
            Host.AddDevice(project.Handle, plc, Host.PLC_TYPE, Host.PLC_ID, "NotALoadCell");
            Assert.Equal(new[] { first }, Manager.GetCommissioningObjects(gdApp).Select(o => o.ObjectGuid));

            // An added module shows at the next query (the manager refreshes after the object event).
            Guid second = Host.AddDevice(project.Handle, plc, Host.LC_TYPE, Host.LC_ID, "2nd LC");
            var objects = Manager.GetCommissioningObjects(gdApp).ToList();
            Assert.Equal(new[] { first, second }.OrderBy(g => g), objects.Select(o => o.ObjectGuid).OrderBy(g => g));
            Assert.Equal("_2nd_LC", Manager.GetCommissioningObject(second, gdApp).InstanceName);

            // A plain application is compiled as it is: no commissioning code is put for it.
            Guid plainApp = SystemInstances.ObjectMgr.AddObject(project.Handle, plc, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App", -1);
            LanguageModelMgr.Compile(plainApp);
            Assert.Null(ProviderOf(plainApp));
        }

        /// <summary>
        /// Job "calibration wizard": the commissioning session of a load cell against its controller (the stand-in host's
        /// controller holds the hidden application's variables): start, a calibration point confirmed by the controller (its
        /// raw value handed to the wizard), stop.
        /// </summary>
        [Fact]
        public void Calibration_DrivesTheCommissioningBlockOfTheModuleOnTheController()
        {
            var project = Host.NewProject();
            Guid plc = ControllerInOnlineConfigMode(project.Handle, "PLC", out Guid gdApp);
            Guid lc = Host.AddDevice(project.Handle, plc, Host.LC_TYPE, Host.LC_ID, "LC1");
            var controller = LanguageModelMgr.AddCompiledApplication(gdApp, "HiddenOnlineConfigModeApp_PLC");
            string fb = LIST + ".LC1.";
            var channel = controller.SetVariable(fb + LCWizardConst.CALIBRATION_VAR_CHAN_ID, TypeClass.INT, 0);
            var start = controller.SetVariable(fb + LCWizardConst.CALIBRATION_VAR_START, TypeClass.BOOL, false);
            var point = controller.SetVariable(fb + LCWizardConst.CALIBRATION_VAR_CUR_POINT, TypeClass.INT, 0);
            var trigger = controller.SetVariable(fb + LCWizardConst.CALIBRATION_VAR_TRIGGER, TypeClass.BOOL, false);
            var raw = controller.SetVariable(fb + LCWizardConst.CALIBRATION_VAR_RAWDATA, TypeClass.DINT, 0);
            ((PELTELOR.ElreVia.StandIn.OnlineManager)SystemInstances.OnlineMgr).AttachApplication(new PELTELOR.ElreVia.Core.Online.OnlineApplication(gdApp, plc, null));
            var context = new LCCommissionContext(new TestConnectorContext(project.Handle, lc, gdApp), null) { ChannelId = 2 };

            context.Start();
            Assert.True(context.Started);
            Assert.Equal((2, true), (Convert.ToInt32(channel.Value), (bool)start.Value));

            var accepted = new System.Threading.ManualResetEventSlim();
            uint rawValue = 0;
            context.Calibrate(1, r => { rawValue = r; accepted.Set(); }, null);
            Assert.Equal((1, true, true), (Convert.ToInt32(point.Value), (bool)trigger.Value, context.IsCommandInProgress));
            // the controller takes the point: it measures the raw value and drops the trigger
            raw.Value = 52011;
            trigger.Value = false;
            Assert.True(accepted.Wait(5000));
            Assert.Equal(52011u, rawValue);

            context.Stop();
            Assert.False((bool)start.Value);
            Assert.False(context.Started);
        }

        static ComissionDataModel DataModel(int nProject, Guid device, params (string name, string value)[] values)
        {
            var parameters = values.Select(v => (ICommissionParameter)new CommissionParameter { Name = v.name, Value = v.value, IsDownload = true, DownloadPath = v.name }).ToList();
            return new ComissionDataModel(nProject, device, new FunctionBlockInfo(Host.FB_PLACEHOLDER, Host.FB_TYPE), parameters);
        }

        [Fact]
        public void LegacyFile_ExportedCalibrationDataImportsBack()
        {
            var project = Host.NewProject();
            Guid lc = Host.AddDevice(project.Handle, Guid.Empty, Host.LC_TYPE, Host.LC_ID, "LC1");
            string file = Path.GetTempFileName();
            Assert.True(new LegacyFileExporter(file).Export(DataModel(project.Handle, lc, ("CH1Weight", "100"), ("CH1Raw", "52011"))));

            var model = DataModel(project.Handle, lc, ("CH1Weight", "0"), ("CH1Raw", "0"));
            Assert.True(new LegacyImporter(file).Import(model, out IList<ICommissionParameter> imported));
            Assert.Equal(new[] { "CH1Weight=100", "CH1Raw=52011" }, imported.Select(p => p.Name + "=" + p.Value));
        }

        [Fact]
        public void LegacyFile_NonAsciiParameterValueImportsBackUnchanged()
        {
            var project = Host.NewProject();
            Guid lc = Host.AddDevice(project.Handle, Guid.Empty, Host.LC_TYPE, Host.LC_ID, "LC1");
            string file = Path.GetTempFileName();
            Assert.True(new LegacyFileExporter(file).Export(DataModel(project.Handle, lc, ("CH1Unit", "Wägezelle µV"))));

            Assert.True(new LegacyImporter(file).Import(DataModel(project.Handle, lc, ("CH1Unit", "")), out IList<ICommissionParameter> imported));
            Assert.Equal(new[] { "CH1Unit=Wägezelle µV" }, imported.Select(p => p.Name + "=" + p.Value));
        }

        [Fact]
        public void LegacyFile_OfAnotherDeviceOrChangedIsRefused()
        {
            var project = Host.NewProject();
            Guid lc = Host.AddDevice(project.Handle, Guid.Empty, Host.LC_TYPE, Host.LC_ID, "LC1");
            Guid plc = Host.AddDevice(project.Handle, Guid.Empty, Host.PLC_TYPE, Host.PLC_ID, "PLC");
            string file = Path.GetTempFileName();
            new LegacyFileExporter(file).Export(DataModel(project.Handle, lc, ("CH1Weight", "100")));

            Assert.Throws<DeviceTypeNotMatchException>(() => new LegacyImporter(file).Import(DataModel(project.Handle, plc, ("CH1Weight", "0")), out _));

            byte[] bytes = File.ReadAllBytes(file);
            bytes[bytes.Length - 2] ^= 0x01;
            File.WriteAllBytes(file, bytes);
            Assert.ThrowsAny<Exception>(() => new LegacyImporter(file).Import(DataModel(project.Handle, lc, ("CH1Weight", "0")), out _));
        }

        [Fact]
        public void EtherCATFile_ExportedPointsImportBackIntoTheWizard()
        {
            var project = Host.NewProject();
            Guid lc = Host.AddDevice(project.Handle, Guid.Empty, Host.LC_TYPE, Host.LC_ID, "LC1");
            var wizard = new AX5LCWizardViewModel(new TestConnectorContext(project.Handle, lc), null);
            var points = ((LCWizard.Mvvm.AX5CalibrationChannelViewModel)wizard.GetChannelViewModel(0)).CalibrationPoints;
            points[1].WeightData = 2500;
            string file = Path.GetTempFileName();
            new ECATLCFileExporter(file).Export(wizard);

            points[1].WeightData = 1000;
            Assert.True(new ECATImporter(file).Import(wizard));
            Assert.Equal(2500, ((LCWizard.Mvvm.AX5CalibrationChannelViewModel)wizard.GetChannelViewModel(0)).DataModel.GetPoints(0)[1].WeightData);
        }

        [Fact]
        public void Editor_CalibrationPageIsOfferedForTheLoadCellConnectorAndShownInOnlineConfigMode()
        {
            var project = Host.NewProject();
            Guid plc = ControllerInOnlineConfigMode(project.Handle, "PLC", out Guid gdApp);
            Guid lc = Host.AddDevice(project.Handle, plc, Host.LC_TYPE, Host.LC_ID, "LC1");
            var factory = ComponentManager.Singleton.CreateInstance<IConnectorEditorFactory>(EDITOR_FACTORY);
            var device = (IDeviceObject)Host.Read(project.Handle, lc);

            Assert.Equal(100, factory.GetMatch(device, new TestConnector(2)));
            Assert.Equal(-1, factory.GetMatch((IDeviceObject)Host.Read(project.Handle, plc), new TestConnector(2)));
            Assert.Equal(-1, ((LcWizardEditorFactory)factory).ShowEditor(project.Handle, lc, new TestConnector(1), null, out bool shown));
            Assert.False(shown);
            Assert.IsType<LcModuleEditor>(factory.Create(device, new TestConnector(2), null));

            // The wizard shows while the controller's hidden application is logged in, not for a plain one.
            var objects = SystemInstances.ObjectMgr;
            Assert.True(CommissioningHelper.CanDisplayLCWizard(objects.GetMetaObjectStub(project.Handle, gdApp), device));
            Guid plainApp = objects.AddObject(project.Handle, plc, Guid.NewGuid(), new PELTELOR.ElreVia.StandIn.ApplicationObject(), "App", -1);
            Assert.False(CommissioningHelper.CanDisplayLCWizard(objects.GetMetaObjectStub(project.Handle, plainApp), device));
        }
    }

    /// <summary>A connector of the module with the given id (the stand-in module has none of its own).</summary>
    class TestConnector : IConnector
    {
        public TestConnector(int id) { ConnectorId = id; }
        public int ConnectorId { get; }
        public int HostPath => -1;
        public int ModuleType => 0;
        public string Interface => string.Empty;
        public string VisibleInterfaceName => string.Empty;
        public ConnectorRole ConnectorRole => default(ConnectorRole);
        public bool IsExplicit => false;
        public IParameterSet HostParameterSet => null;
        public IDeviceObject GetDeviceObject() => null;
    }

    /// <summary>The editor's context of the module (no editor frame: the device is read from the object manager).</summary>
    class TestConnectorContext : Context, IConnectorContext
    {
        readonly int _project;
        readonly Guid _device;
        readonly Guid _app;

        public TestConnectorContext(int nProject, Guid device, Guid app = default(Guid)) { _project = nProject; _device = device; _app = app; }
        public IDeviceObject GetDevice(bool bToModify) => (IDeviceObject)Host.Read(_project, _device);
        public IConnector3 GetConnector(bool bToModify) => null;
        public Guid GetAppGuid() => _app;
        public IConnectorEditorFrame GetConnectorEditorFrame() => null;
        public int GetPosition() => -1;
    }
}
