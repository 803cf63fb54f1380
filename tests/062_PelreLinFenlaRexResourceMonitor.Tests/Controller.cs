using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;

namespace PelreLin.FenlaRex.ResourceMonitor.Tests
{
    /// <summary>
    /// The controller behind a device (test double of a device on the network): its PLC shell answers commands from a table;
    /// the shared connection is counted by token.
    /// </summary>
    class Controller : IOnlineDevice22
    {
        internal readonly Dictionary<string, string> Answers = new Dictionary<string, string>();
        readonly HashSet<object> _tokens = new HashSet<object>();

        public bool IsConnected => _tokens.Count > 0;
        public void Connect() => _tokens.Add(this);
        public void Disconnect() => _tokens.Remove(this);
        public void SharedConnect(object token) => _tokens.Add(token);
        public void SharedDisconnect(object token) => _tokens.Remove(token);
        public IPLCShellServiceHandler CreatePLCShellServiceHandler() => new Shell(this);
        public Version RuntimeSystemVersion => new Version(3, 5, 17);
        public object GetDeviceAddressInUse() => null;

        public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => throw new NotSupportedException();
        public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState) => throw new NotSupportedException();
        public IServiceReader EndExecuteService(IAsyncResult asyncResult) => throw new NotSupportedException();
        public IAsyncResult BeginExecuteThreadedService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState, int nManagedThreadId) => throw new NotSupportedException();
        public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
        public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
        public IDirectoryFunctionService CreateDirFunctionService() => throw new NotSupportedException();
        public ILoggerServiceHandler CreateLoggerServiceHandler() => throw new NotSupportedException();
        public string[] ReadApplicationList() => new string[0];
        public void DeleteApplication(string stApplicationName) => throw new NotSupportedException();

        class Shell : IPLCShellServiceHandler
        {
            readonly Controller _controller;
            internal Shell(Controller controller) { _controller = controller; }

            public IAsyncResult BeginExecuteShellCommand(AsyncCallback callback, object state, string stCommand)
            {
                string answer;
                var done = new Done(_controller.Answers.TryGetValue(stCommand, out answer) ? answer : null, state);
                if (answer != null)
                    callback?.Invoke(done);
                return done;
            }

            public string EndExecuteShellCommand(IAsyncResult asyncResult) => ((Done)asyncResult).Answer;

            public void CancelCommand(IAsyncResult asyncResult) { }
        }

        class Done : IAsyncResult
        {
            internal Done(string answer, object state) { Answer = answer; AsyncState = state; }
            internal string Answer { get; }
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle { get; } = new ManualResetEvent(true);
            public bool CompletedSynchronously => true;
            public bool IsCompleted => Answer != null;
        }
    }
}
