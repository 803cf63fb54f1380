using System;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Redundancy;
using PELTELOR.ElreVia.StandIn;
using Xunit;

namespace Redundancy.Editor.Tests
{
    /// <summary>The rules and error paths the jobs rest on.</summary>
    public class RuleTests
    {
        static ICommand Command(Guid guid) => SystemInstances.Engine.CommandManager.GetCommand(guid);

        [Fact]
        public void ReadSettingsCommand_DevicesWithoutController_ReportsTheirRefusal()
        {
            using (var host = new Host(bControllers: false))
            {
                SystemInstances.Engine.CommandManager.GetBatchCommand("redundancy", "readsettings").ExecuteBatch(new[] { host.RedundancyObject.ToString() });

                Assert.Equal(new[]
                {
                    $"Error: Reading the settings from PLC 1 failed: No controller is reachable for device {host.Plc1:B}.",
                    $"Error: Reading the settings from PLC 2 failed: No controller is reachable for device {host.Plc2:B}.",
                }, Host.Messages.All);
            }
        }

        [Fact]
        public void ServiceHandler_ControllerWithoutTheService_ReportsNotSupported()
        {
            using (var host = new Host())
            {
                host.Controller1.Answer = request =>
                {
                    var reply = new TaggedServiceWriter(0x0120, 0);
                    reply.AddDataTag(PELTELOR.ElreVia.Core.Online.StdServiceTags.TagOnlineServiceError, PELTELOR.ElreVia.Core.Online.ContentAlignment.Align40).Write((ushort)1);
                    return reply;
                };
                var handler = new RedundancyServiceHandler(host.Controller1);

                var ex = Assert.ThrowsAny<Exception>(() => handler.EndSynchronize(handler.BeginSynchronize(null, null)));

                Assert.Equal("The device does not support the redundancy service.", ex.Message);
            }
        }

        [Fact]
        public void ServiceHandler_ControllerReportsFailure_SwitchFails()
        {
            using (var host = new Host())
            {
                host.Controller1.Answer = request => Controller.Reply((43, w => w.Write((byte)1)));
                var handler = new RedundancyServiceHandler(host.Controller1);

                var ex = Assert.ThrowsAny<Exception>(() => handler.EndSwitchPassiveToSimulation(handler.BeginSwitchPassiveToSimulation(null, null)));

                Assert.Equal("The redundancy service failed on the device.", ex.Message);
                Assert.Equal(7, host.Controller1.Requests[0].Service);
            }
        }

        [Fact]
        public void SwitchCommand_UnreachableController_ReportsTheErrorAndSendsNothing()
        {
            using (var host = new Host())
            {
                host.Controller1.Reachable = false;

                Command(JobTests.SWITCH_ACTIVE_TO_PASSIVE).ExecuteBatch(new[] { host.Plc1.ToString() });

                Assert.Equal(new[] { "Error: Switching from active to standby failed. The controller does not answer." }, Host.Messages.All);
                Assert.Empty(host.Controller1.Requests);
            }
        }

        [Fact]
        public void ReadSettings_SecondControllerUnreachable_TakesTheFirstAndReportsTheSecond()
        {
            using (var host = new Host())
            {
                host.Controller1.Answer = request => Controller.Reply(
                    (17, w => { w.Write("192.0.2.1", System.Text.Encoding.ASCII); w.AlignWithFillByte(0); }), (42, w => w.Write((byte)1)));
                host.Controller2.Reachable = false;

                Command(JobTests.READ_SETTINGS).ExecuteBatch(new[] { host.RedundancyObject.ToString() });

                Assert.Equal("192.0.2.1", host.Redundancy.Settings.IpAddressPlc1FirstLink);
                Assert.Equal(new[] { "Error: Reading the settings from PLC 2 failed: The controller does not answer." }, Host.Messages.All);
            }
        }

        [Fact]
        public void Checker_AreaPastTheMemorySize_IsReported_WordsCountTwoBytes()
        {
            using (var host = new Host())
            {
                Build.TargetSetting(host, "memory-layout\\memory-size", "100");
                host.Redundancy.Settings.RedundancyTaskName = string.Empty;
                host.Redundancy.RedundantAreas.Add(new RedundantArea(1, "%MB80", 20, false));
                host.Redundancy.RedundantAreas.Add(new RedundantArea(2, "%MW41", 20, false));

                var message = Assert.Single(Build.CheckMessages(host));

                Assert.Equal("The area at %MW41 with size 20 lies outside the limit of 100.", message.Text);
            }
        }

        [Fact]
        public void CreateCertificatesBatch_ChecksItsArguments()
        {
            using (new Host())
            {
                ICommand command = Command(JobTests.CREATE_CERTIFICATES);

                Assert.Throws<BatchTooFewArgumentsException>(() => command.ExecuteBatch(new[] { "365", "2048" }));
                var wrongType = Assert.Throws<BatchWrongArgumentTypeException>(() => command.ExecuteBatch(new[] { "365", "long", "true" }));
                Assert.Contains("1", wrongType.Message);
            }
        }

        /// <summary>The certificate dialog opens on the key length it starts with (3072, the tab's default), one of its choices.</summary>
        [Fact]
        public void CreateCertificatesDialog_OpensOnItsStartingKeyLength()
        {
            using (var dialog = new PELTELOR.ElreVia.Redundancy.VisuRedundancy.CreateCertificatesDialog())
                Assert.Equal("3072", dialog.Controls.Find("_cbKeyLength", false)[0].Text);
        }
    }
}
