using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.StandIn;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Core.ShellCmds.ShellCmdsServices;
using Xunit;

namespace PelreLin.FenlaRex.Core.Tests
{
    /// <summary>
    /// The PLC shell commands of 044 (access code, time zone), sent to a controller that this test plays: its PLC shell
    /// answers text commands, and its time zone service group (0x0101) answers tagged services.
    /// </summary>
    public class ShellCmdsTests
    {
        static readonly Guid EXECUTOR_WRAPPER = new Guid("{FEC2E986-97AB-4644-8C4B-84D6D12D7CF6}");
        static readonly Guid SERVICE_EXECUTOR_WRAPPER = new Guid("{4A74EFB5-2390-4078-A3BD-41C1FEE8200B}");
        static readonly Guid ACCESS_CODE_SHELL_CMD = new Guid("{E9C1A463-7DC4-45AB-9FCB-CBDB958ECFFD}");
        static readonly Guid TIME_ZONE_GET_SERVICE = new Guid("{09011474-F89A-4685-9A50-69267A99D58C}");

        /// <summary>A connected controller: shell replies by command text, and a time zone that its services read and set.</summary>
        class Controller : IOnlineDevice16
        {
            readonly Func<string, string> _shell;
            internal readonly List<string> Commands = new List<string>();
            internal int TimeZoneIndex = 3;
            internal bool Connected = true;
            internal bool CallsBack;
            internal bool AnswersLater;
            internal int Ended;

            internal Controller(Func<string, string> shell) { _shell = shell; }

            public bool IsConnected => Connected;
            public void Connect() { Connected = true; }
            public void Disconnect() { Connected = false; }
            public void SharedConnect(object token) { Connected = true; }
            public void SharedDisconnect(object token) { }
            public IPLCShellServiceHandler CreatePLCShellServiceHandler() => new Shell(this);
            public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => new TaggedServiceWriter(usServiceGroup, usService);

            public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
            {
                var request = (TaggedServiceWriter)service;
                var reply = new TaggedServiceWriter(request.ServiceGroup, request.Service);
                if (request.ServiceGroup == 0x0101 && request.Service == 2)
                {
                    foreach (IServiceTagReader tag in new ServiceReader(request.GetContent()))
                        if (tag.TagId == 0x10) TimeZoneIndex = tag.ReadInt();
                    reply.AddDataTag(0x0000, ContentAlignment.Align40).Write(0u);
                }
                else if (request.ServiceGroup == 0x0101 && request.Service == 1)
                    reply.AddDataTag(0x10, ContentAlignment.Align40).Write(TimeZoneIndex);
                else
                    reply.AddDataTag(0xFF7F, ContentAlignment.Align40).Write((uint)0x0301);
                var done = new Done(reply.GetContent(), !AnswersLater);
                if (AnswersLater) ThreadPool.QueueUserWorkItem(_ => { Thread.Sleep(200); callback?.Invoke(done); });
                else if (CallsBack) callback?.Invoke(done);
                return done;
            }

            public IServiceReader EndExecuteService(IAsyncResult asyncResult) { Ended++; return new ServiceReader((byte[])asyncResult.AsyncState); }
            public IAsyncResult BeginExecuteThreadedService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState, int nManagedThreadId) => BeginExecuteService(service, callback, asyncState);
            public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName) { throw new NotSupportedException(); }
            public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName) { throw new NotSupportedException(); }
            public IDirectoryFunctionService CreateDirFunctionService() { throw new NotSupportedException(); }
            public ILoggerServiceHandler CreateLoggerServiceHandler() { throw new NotSupportedException(); }
            public string[] ReadApplicationList() { throw new NotSupportedException(); }
            public void DeleteApplication(string stApplicationName) { throw new NotSupportedException(); }

            class Shell : IPLCShellServiceHandler
            {
                readonly Controller _controller;
                internal Shell(Controller controller) { _controller = controller; }

                public IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object state, string stCommand)
                {
                    _controller.Commands.Add(stCommand);
                    var done = new Done(_controller._shell(stCommand));
                    callback?.Invoke(done);
                    return done;
                }

                public string EndExecuteShellCommand(IAsyncResult asyncResult) => (string)asyncResult.AsyncState;
                public void CancelCommand(IAsyncResult asyncResult) { }
            }
        }

        /// <summary>A request the controller has answered (at once, or later: then the reply is in before it calls back); its state is the reply.</summary>
        class Done : IAsyncResult
        {
            internal Done(object reply, bool bSynchronously = true) { AsyncState = reply; CompletedSynchronously = bSynchronously; }
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously { get; }
            public bool IsCompleted => true;
        }

        static IPlcShellCmdExecutor2 ConnectedExecutor(Controller controller)
        {
            HostD.Start();
            var wrapper = ComponentManager.Singleton.CreateInstance<IPlcShellCmdExecutorWrapper2>(EXECUTOR_WRAPPER);
            IPlcShellCmdExecutor2 executor = wrapper.CreateExecutor(true);
            Assert.Equal(ErrorCode.Unknown, executor.Connect(controller));
            return executor;
        }

        [Fact]
        public void AccessCode_IsReadFromTheControllersShell_AndReset()
        {
            var controller = new Controller(cmd => cmd == "AccessCodeGet 1" ? "0 12345678" : "0");
            IPlcShellCmdExecutor2 executor = ConnectedExecutor(controller);
            var accessCodeCmd = ComponentManager.Singleton.CreateInstance<IAccessCodeShellCmd>(ACCESS_CODE_SHELL_CMD);

            Assert.Empty(accessCodeCmd.GetAccessCode(executor, out string accessCode));
            Assert.Equal("12345678", accessCode);
            Assert.Empty(accessCodeCmd.ResetAccessCode(executor, accessCode));

            Assert.Equal(new[] { "AccessCodeGet 1", "AccessCodeReset 12345678" }, controller.Commands);
            Assert.Equal(ErrorCode.Unknown, executor.Disconnect());
        }

        [Theory]
        [InlineData("no code here", ErrorCode.ReturnResultInvalid, "no code here")]
        [InlineData("07 12345678", ErrorCode.ReturnStatusInvalid, "07 12345678")]
        [InlineData("12", ErrorCode.PlcIdExist, "")]
        public void AccessCode_ThatTheControllerRefusesOrGarbles_IsOneResult(string reply, ErrorCode expected, string expectedResult)
        {
            IPlcShellCmdExecutor2 executor = ConnectedExecutor(new Controller(cmd => reply));
            var accessCodeCmd = ComponentManager.Singleton.CreateInstance<IAccessCodeShellCmd>(ACCESS_CODE_SHELL_CMD);

            List<IShellCmdResult> results = accessCodeCmd.GetAccessCode(executor, out string accessCode);

            Assert.Equal(expected, (ErrorCode)Assert.Single(results).Error);
            Assert.Equal(expectedResult, results[0].Result);
            Assert.Equal(string.Empty, accessCode);
            executor.Disconnect();
        }

        [Fact]
        public void ShellReply_IsReadAsAHexStatus_AndADisconnectedControllerIsRefused()
        {
            var controller = new Controller(cmd => cmd == "keep" ? "0C" : "");
            IPlcShellCmdExecutor2 executor = ConnectedExecutor(controller);

            Assert.Equal(ErrorCode.AccessCodeNotExist, executor.Execute("keep", out string reply));
            Assert.Equal("0C", reply);
            Assert.Equal(ErrorCode.OperationFailed, executor.Execute("silent", out _));

            controller.Connected = false;
            Assert.Equal(ErrorCode.NotConnected, executor.Execute("keep", out _));
            Assert.Equal(new[] { "keep", "silent" }, controller.Commands);
            executor.Disconnect();
        }

        [Fact]
        public void TimeZone_IsSetAndRead_ThroughTheControllersServices_AndOtherCommandsGoToTheShell()
        {
            HostD.Start();
            var controller = new Controller(cmd => cmd == "AccessCodeGet 1" ? "0 87654321" : "1");
            var wrapper = ComponentManager.Singleton.CreateInstance<IPlcShellCmdExecutorWrapper3>(SERVICE_EXECUTOR_WRAPPER);
            IPlcShellCmdExecutor2 executor = wrapper.CreateServiceExecutor(false);
            Assert.Equal(ErrorCode.Unknown, executor.Connect(controller));

            Assert.Equal(ErrorCode.Unknown, executor.Execute(controller, "Delta-rtc-settimezone 8", true, false, out string setReply));
            Assert.Equal("0", setReply);
            Assert.Equal(8, controller.TimeZoneIndex);
            Assert.Equal(ErrorCode.Unknown, executor.Execute(controller, "Delta-rtc-gettimezone", false, false, out string timeZone));
            Assert.Equal("8", timeZone);
            Assert.Empty(controller.Commands);

            // No service of that name: the command goes to the PLC shell as text.
            Assert.Equal(ErrorCode.Unknown, executor.Execute(controller, "AccessCodeGet 1", false, true, out string shellReply));
            Assert.Equal("0 87654321", shellReply);
            Assert.Equal(new[] { "AccessCodeGet 1" }, controller.Commands);
            executor.Disconnect();
        }

        [Fact]
        public void TimeZone_IsSet_OnTheControllerTheServiceExecutorIsConnectedTo()
        {
            HostD.Start();
            var controller = new Controller(cmd => "1");
            var wrapper = ComponentManager.Singleton.CreateInstance<IPlcShellCmdExecutorWrapper3>(SERVICE_EXECUTOR_WRAPPER);
            IPlcShellCmdExecutor2 executor = wrapper.CreateServiceExecutor(false);
            Assert.Equal(ErrorCode.Unknown, executor.Connect(controller));

            // No device is passed: the service runs on the one the executor connected to.
            Assert.Equal(ErrorCode.Unknown, executor.Execute("Delta-rtc-settimezone 5", out string reply));
            Assert.Equal("0", reply);
            Assert.Equal(5, controller.TimeZoneIndex);
            executor.Disconnect();
        }

        [Fact]
        public void AServiceTheControllerFinishesAtOnce_IsEndedOnce_WhenTheControllerAlsoCallsBack()
        {
            HostD.Start();
            var controller = new Controller(cmd => "1") { CallsBack = true };
            var wrapper = ComponentManager.Singleton.CreateInstance<IPlcShellCmdExecutorWrapper3>(SERVICE_EXECUTOR_WRAPPER);
            IPlcShellCmdExecutor2 executor = wrapper.CreateServiceExecutor(false);
            Assert.Equal(ErrorCode.Unknown, executor.Connect(controller));

            Assert.Equal(ErrorCode.Unknown, executor.Execute(controller, "Delta-rtc-gettimezone", false, false, out string timeZone));
            Assert.Equal("3", timeZone);
            Assert.Equal(1, controller.Ended);
            executor.Disconnect();
        }

        [Fact]
        public void AServiceTheControllerAnswersLater_GivesItsReply_AndCallsTheCallerBack()
        {
            HostD.Start();
            var controller = new Controller(cmd => "1") { AnswersLater = true, TimeZoneIndex = 11 };
            var wrapper = ComponentManager.Singleton.CreateInstance<IPlcShellCmdExecutorWrapper3>(SERVICE_EXECUTOR_WRAPPER);
            IPlcShellCmdExecutor2 executor = wrapper.CreateServiceExecutor(false);
            Assert.Equal(ErrorCode.Unknown, executor.Connect(controller));

            Assert.Equal(ErrorCode.Unknown, executor.Execute(controller, "Delta-rtc-gettimezone", false, false, out string timeZone));
            Assert.Equal("11", timeZone);
            executor.Disconnect();

            // A caller that waits for its callback before it ends the command.
            var service = ComponentManager.Singleton.CreateInstance<IShellCmdService>(TIME_ZONE_GET_SERVICE);
            var called = new ManualResetEvent(false);
            IAsyncResult pending = service.BeginExecuteShellCommand(controller, r => called.Set(), new string[0]);
            Assert.True(called.WaitOne(2000));
            Assert.Equal("11", service.EndExecuteShellCommand(pending));
        }
    }
}
