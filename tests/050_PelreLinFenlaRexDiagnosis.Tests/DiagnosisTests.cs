using System;
using System.Globalization;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Sdk.Online;
using Xunit;

namespace PelreLin.FenlaRex.Diagnosis.Tests
{
    public class DiagnosisTests
    {
        static readonly Guid DIAGNOSIS_COMMAND = new Guid("{79A4E149-BFE8-498E-89FE-E07DAEA27CA6}");
        static readonly Guid MESSAGE_PARSER = new Guid("{7944E7EA-2B6F-4027-A029-D1F0B202FED3}");
        const string BUILT_IN_IO = "385320784";
        const ModuleStatus RUNNING = ModuleStatus.ModuleEnabled | ModuleStatus.DriverFound | ModuleStatus.ModuleFound | ModuleStatus.Configured | ModuleStatus.Running;

        public DiagnosisTests()
        {
            Host.Start();
            // The diagnosis texts are looked up in the user's language (the test database has English ones).
            ComponentManager.Singleton.CultureOverride = new CultureInfo("en-US");
        }

        /// <summary>A controller in a new project, and the diagnosis entry of its built-in I/O, as the builder makes it.</summary>
        static DiagnosisBase BuiltInIO(out TestDevice controller)
        {
            int handle = SystemInstances.Engine.Projects.CreateProject("diagnosis" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
            controller = new TestDevice { DeviceIdentification = new ModuleIdentification { Type = 4096, Id = "1000 0001", ModuleId = BUILT_IN_IO } };
            SystemInstances.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), controller, "PLC", -1);
            return new BuiltInIODiagnosis(controller, null);
        }

        static IDiagnosisMessageParser Parser => (IDiagnosisMessageParser)ComponentManager.Singleton.CreateInstance(MESSAGE_PARSER);

        [Fact]
        public void Command_IsJoined_OnlyInTheDeviceTreesContextMenu()
        {
            ICommand command = SystemInstances.Engine.CommandManager.GetCommand(DIAGNOSIS_COMMAND);

            Assert.IsType<DiagnosisCommand>(command);
            Assert.Equal(Resources.DIAGNOSIS_CAPTION, command.Name);
            Assert.False(command.IsVisible(false));
        }

        [Fact]
        public void DetailOfALoggedInController_ShowsTheErrorIdCauseAndCorrectiveAction()
        {
            var diagnosis = BuiltInIO(out TestDevice controller);
            var application = new OnlineApplication(Guid.NewGuid(), controller.MetaObject.ObjectGuid, null);
            ((PELTELOR.ElreVia.StandIn.OnlineManager)SystemInstances.OnlineMgr).AttachApplication(application);
            try
            {
                // The built-in I/O's life-sign parameter reads this message from the controller.
                diagnosis.SetRawMessage("ErrorID: 0xA001", DateTime.Now);
                var detail = new DiagnosisDetailViewModel(diagnosis, Parser, new DiagnosisDbProvider().GetDiagnosisDB(), new AppStateWatcher(application.ApplicationGuid));

                Assert.Equal("16#A001", detail.ErrorId);
                Assert.Equal("Input power supply low", detail.GeneralMessage);
                Assert.Contains("The 24 V input supply of the built-in I/O is below its range.", detail.DiagnosisMessage);
                Assert.Contains("Check the 24 V supply and its wiring.", detail.DiagnosisMessage);
            }
            finally
            {
                application.Logout();
            }
        }

        [Fact]
        public void DetailOfAnOfflineController_SaysSo()
        {
            var diagnosis = BuiltInIO(out _);
            diagnosis.SetRawMessage("ErrorID: 0xA001", DateTime.Now);

            var detail = new DiagnosisDetailViewModel(diagnosis, Parser, new DiagnosisDbProvider().GetDiagnosisDB(), new AppStateWatcher(Guid.NewGuid()));

            Assert.Equal(Resources.DIAGNOSIS_DEVICE_OFFLINE, detail.DiagnosisMessage);
            Assert.Equal(string.Empty, detail.ErrorId);
        }

        [Fact]
        public void ModuleStatus_ReportedByTheController_GivesTheStatusText()
        {
            var diagnosis = BuiltInIO(out TestDevice controller);
            // The controller the diagnosis reads the module status from (the part's own way to it).
            var deviceController = (PELTELOR.ElreVia.StandIn.DeviceController)APEnvironment.DeviceController;
            IDiagnosis changed = null;
            diagnosis.Changed += d => changed = d;

            deviceController.ReportModuleStatus(controller.MetaObject.ProjectHandle, controller.MetaObject.ObjectGuid, -1, RUNNING | ModuleStatus.BusFailure);
            diagnosis.UpdateModuleStatus(deviceController);

            Assert.Same(diagnosis, changed);
            Assert.Equal(Resources.STATUS_BUS_ERROR, diagnosis.StatusMessage);
            // Without an error id the detail shows the status's own message.
            var message = new DiagnosisDbProvider().GetDiagnosisDB().GetDiagnosisMessage(diagnosis.Status);
            Assert.Equal(Resources.STATUS_BUS_ERROR, message.Message);
            Assert.Equal(Resources.MODULE_STATUS_BUS_FAILURE, message.Cause);
        }

        /// <summary>An EtherCAT slave in a new project, and its diagnosis entry.</summary>
        static DiagnosisBase Slave(string id)
        {
            var slave = new TestDevice { DeviceIdentification = new DeviceId { Type = 65, Id = id } };
            int handle = SystemInstances.Engine.Projects.CreateProject("diagnosis" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
            SystemInstances.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), slave, "Drive", -1);
            return new EtherCatSlaveDeviceDiagnosis(slave, null);
        }

        [Fact]
        public void Parser_ReadsTheErrorIdOfEachDeviceFamilysMessage()
        {
            var builtInIO = BuiltInIO(out _);
            builtInIO.SetRawMessage("ErrorID: 0x1F05 input overload", DateTime.Now);
            // A slave of the plain emergency format: the id is the first two bytes of the error field.
            var slave = Slave("0x00000FFF 0x00000001");
            slave.SetRawMessage("Emergency from device: 1001 Error code: 16#8130 Error register: 16#11 Error field: 16#12 16#34 heartbeat", DateTime.Now);
            // A slave of the extended format (listed as supported): the id is in bytes 4 and 5, the slot in byte 2.
            var drive = Slave("0x00000ABC 0x00001001");
            drive.SetRawMessage("Error code: 16#FF00 Error register: 16#80 Error field: 16#00 16#03 16#00 16#A0 16#01", DateTime.Now);

            Assert.True(Parser.TryParse(builtInIO, out long builtInError));
            Assert.Equal(0x1F05, builtInError);
            Assert.True(Parser.TryParse(slave, out long slaveError));
            Assert.Equal(0x1234, slaveError);
            var parser = Parser;
            Assert.True(parser.TryParse(drive, out long driveError));
            Assert.Equal(0xA001, driveError);
            Assert.True(parser.TryGetSlotIndex(drive, out string slot));
            Assert.Equal("3", slot);
        }

        [Fact]
        public void Parser_ReadsTheErrorIdOfALocalBusMessage_ThatNamesTheSlaveId()
        {
            var localBus = new TestDevice { DeviceIdentification = new DeviceId { Type = 8192, Id = "0000 0001" } };
            int handle = SystemInstances.Engine.Projects.CreateProject("diagnosis" + Guid.NewGuid().ToString("N") + ".project", false).Handle;
            SystemInstances.ObjectMgr.AddObject(handle, Guid.Empty, Guid.NewGuid(), localBus, "LocalBus", -1);
            var diagnosis = new DiagnosisBase(localBus, null);
            diagnosis.SetRawMessage("Error in IO Driver: [Slave ID : 0] ErrorCode: 0x2024 Short circuit setting value is restored to factory setting", DateTime.Now);

            Assert.True(Parser.TryParse(diagnosis, out long errorId));
            Assert.Equal(0x2024, errorId);
        }

        [Fact]
        public void Parser_MessageOfAnotherFormat_GivesNoErrorId()
        {
            var diagnosis = BuiltInIO(out _);
            diagnosis.SetRawMessage("Error code: 16#8130", DateTime.Now);

            Assert.False(Parser.TryParse(diagnosis, out long errorId));
            Assert.Equal(-1, errorId);
        }
    }
}
