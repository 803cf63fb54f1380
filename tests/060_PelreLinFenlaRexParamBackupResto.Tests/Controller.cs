using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.StandIn;

namespace PelreLin.FenlaRex.ParamBackupRestore.Tests
{
    /// <summary>The controller, played by the test: its online device, whose PLC shell answers by command text (the commands sent are kept).</summary>
    class Controller : IOnlineDevice23, IOnlineDevice4
    {
        readonly Func<string, string> _shell;
        internal readonly List<string> Commands = new List<string>();
        internal bool Connected;

        internal Controller(Func<string, string> shell) { _shell = shell; }

        public bool IsConnected => Connected;
        public void Connect() { Connected = true; }
        public void Disconnect() { Connected = false; }
        public void SharedConnect(object token) { Connected = true; }
        public void SharedDisconnect(object token) { Connected = false; }
        public Guid GetGatewayInUse() => Guid.Empty;
        public object GetDeviceAddressInUse() => null;
        public Version RuntimeSystemVersion => new Version(3, 5, 19, 0);
        public IPLCShellServiceHandler CreatePLCShellServiceHandler() => new Shell(this);
        public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => new TaggedServiceWriter(usServiceGroup, usService);
        public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
        public IServiceReader EndExecuteService(IAsyncResult asyncResult) => throw new NotSupportedException();
        public IAsyncResult BeginExecuteThreadedService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState, int nManagedThreadId) => throw new NotSupportedException();
        public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
        public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
        public IDirectoryFunctionService CreateDirFunctionService() => throw new NotSupportedException();
        public ILoggerServiceHandler CreateLoggerServiceHandler() => throw new NotSupportedException();
        public string[] ReadApplicationList() => new string[0];
        public void DeleteApplication(string stApplicationName) => throw new NotSupportedException();

        class Done : IAsyncResult
        {
            internal Done(object reply) { AsyncState = reply; }
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously => true;
            public bool IsCompleted => true;
        }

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
}
