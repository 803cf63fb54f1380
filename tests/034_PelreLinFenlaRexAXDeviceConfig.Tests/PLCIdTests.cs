using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId;
using Xunit;

namespace PelreLin.FenlaRex.AXDeviceConfig.Tests
{
    /// <summary>Job: the "PLC ID" command (batch "plcid") and the PLC ID service it works with.</summary>
    public class PLCIdTests
    {
        const string ACCESS_CODE = "12345678";

        [Fact]
        public void PlcIdCommand_IsFoundByItsBatchWord_AndSetsTheIdOnTheControllerThroughItsShell()
        {
            Host.Start();
            ICommand command = SystemInstances.Engine.CommandManager.GetBatchCommand("plcid");
            Assert.NotNull(command);
            Assert.Equal("PLC ID", command.Name);

            // The controller has no PLC ID yet (status 0x14: not existing) and accepts the new one (status 0).
            var controller = new Controller(cmd =>
                cmd == "AccessCodeGet 1" ? "0 " + ACCESS_CODE :
                cmd == "PlcIDFun 4" ? "14" : "0");

            int result = new PLCIdService().Create().SetPLCId(controller, "MyPlc", string.Empty);

            Assert.Equal(0, result);
            Assert.Equal(4, controller.Commands.Count);
            Assert.Equal("AccessCodeGet 1", controller.Commands[0]);
            Assert.Equal("PlcIDFun 4", controller.Commands[1]);
            string[] set = controller.Commands[2].Split(' ');
            Assert.Equal(new[] { "PlcIDFun", "2", ACCESS_CODE }, set.Take(3).ToArray());
            Assert.Equal(4, set.Length);
            Assert.DoesNotContain("MyPlc", set[3]);
            Assert.Equal("AccessCodeReset " + ACCESS_CODE, controller.Commands[3]);
        }

        [Fact]
        public void SetPlcId_OnAControllerThatHasOne_ClearsTheCurrentIdFirst()
        {
            Host.Start();
            // Status 0 to "PLC ID existing?": it has one.
            var controller = new Controller(cmd => cmd == "AccessCodeGet 1" ? "0 " + ACCESS_CODE : "0");

            Assert.Equal(0, new PLCIdService().Create().SetPLCId(controller, "NewPlc", "OldPlc"));

            Assert.Equal(new[] { "AccessCodeGet", "PlcIDFun 4", "PlcIDFun 1", "PlcIDFun 2", "AccessCodeReset" },
                controller.Commands.Select(c => c.StartsWith("PlcIDFun") ? string.Join(" ", c.Split(' ').Take(2)) : c.Split(' ')[0]).ToArray());
        }

        [Fact]
        public void SetPlcId_ThatTheControllerRefuses_IsAFailure_AndARefusedAccessCodeAnError()
        {
            Host.Start();
            // The set is answered with status 0x12 (an ID is there): not set; the access code is given back all the same.
            var refusing = new Controller(cmd =>
                cmd == "AccessCodeGet 1" ? "0 " + ACCESS_CODE :
                cmd == "PlcIDFun 4" ? "14" :
                cmd.StartsWith("PlcIDFun 2") ? "12" : "0");
            Assert.Equal((int)FailedType.Failed, new PLCIdService().Create().SetPLCId(refusing, "MyPlc", string.Empty));
            Assert.Equal("AccessCodeReset " + ACCESS_CODE, refusing.Commands.Last());

            // No access code (status 7): nothing is sent to the PLC ID functions, and the caller gets the controller's error.
            var locked = new Controller(cmd => cmd == "AccessCodeGet 1" ? "07 " + ACCESS_CODE : "0");
            var error = Assert.Throws<PelreLin.FenlaRex.AXDeviceConfig.PLCId.Service.PLCIdException>(
                () => new PLCIdService().Create().SetPLCId(locked, "MyPlc", string.Empty));
            Assert.Equal(PelreLin.FenlaRex.Core.Interface.ShellCmds.ErrorCode.ReturnStatusInvalid, error.Error);
            Assert.Equal(new[] { "AccessCodeGet 1" }, locked.Commands);
        }

        [Fact]
        public void SetPlcId_WhenTheControllerGivesNoAccessCode_IsAnError_NotACrash()
        {
            Host.Start();
            // Status 0 but no code after it: nothing can be sent to the PLC ID functions.
            var controller = new Controller(cmd => "0");
            var error = Assert.Throws<PelreLin.FenlaRex.AXDeviceConfig.PLCId.Service.PLCIdException>(
                () => new PLCIdService().Create().SetPLCId(controller, "MyPlc", string.Empty));
            Assert.Equal(PelreLin.FenlaRex.Core.Interface.ShellCmds.ErrorCode.ReturnResultInvalid, error.Error);
            Assert.Equal(new[] { "AccessCodeGet 1" }, controller.Commands);
        }
    }
}
