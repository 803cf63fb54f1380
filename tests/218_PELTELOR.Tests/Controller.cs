using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.StandIn;

namespace Redundancy.Editor.Tests
{
    /// <summary>
    /// A redundant controller the test sets up behind a device: it records each service request (group, service, content)
    /// and answers it on another thread with the reply the test's function writes (null: the controller does not answer
    /// that service, the call fails). Shared connections are counted by token.
    /// </summary>
    class Controller : IOnlineDevice8, IOnlineDevice23
    {
        internal readonly List<TaggedServiceWriter> Requests = new List<TaggedServiceWriter>();
        internal Func<TaggedServiceWriter, TaggedServiceWriter> Answer = request => null;
        internal bool Reachable = true;
        readonly HashSet<object> _tokens = new HashSet<object>();

        public bool IsConnected => _tokens.Count > 0;
        public void Connect() => SharedConnect(this);
        public void Disconnect() => _tokens.Remove(this);

        public void SharedConnect(object token)
        {
            if (!Reachable)
                throw new InvalidOperationException("The controller does not answer.");
            _tokens.Add(token);
        }

        public void SharedDisconnect(object token) => _tokens.Remove(token);

        public ITaggedServiceWriter CreateService(ushort usServiceGroup, ushort usService) => new TaggedServiceWriter(usServiceGroup, usService);

        public IAsyncResult BeginExecuteService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState)
        {
            var request = (TaggedServiceWriter)service;
            lock (Requests)
                Requests.Add(request);
            var result = new Pending(asyncState);
            ThreadPool.QueueUserWorkItem(_ =>
            {
                TaggedServiceWriter reply = Answer(request);
                result.Reply = reply == null ? null : new ServiceReader(reply.GetContent());
                result.Done();
                callback?.Invoke(result);
            });
            return result;
        }

        public IServiceReader EndExecuteService(IAsyncResult asyncResult)
        {
            var pending = (Pending)asyncResult;
            pending.AsyncWaitHandle.WaitOne();
            return pending.Reply ?? throw new InvalidOperationException("The controller gave no answer.");
        }

        public void GetServiceStatus(IAsyncResult asyncResult, out int nServiceStatus, out byte nServiceType, out int dwReserved, out int nUserReserved)
        {
            nServiceStatus = asyncResult.IsCompleted ? 0 : 1;
            nServiceType = 0;
            dwReserved = 0;
            nUserReserved = 0;
        }

        public IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
        public IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName) => throw new NotSupportedException();
        public IDirectoryFunctionService CreateDirFunctionService() => throw new NotSupportedException();
        public ILoggerServiceHandler CreateLoggerServiceHandler() => throw new NotSupportedException();
        public string[] ReadApplicationList() => new string[0];
        public void DeleteApplication(string stApplicationName) => throw new NotSupportedException();
        public bool HasProperty(string stProperty) => false;
        public event OnlineEventHandler AfterDeviceLogout { add { } remove { } }
        public void ResetOrigin() { }
        public Version RuntimeSystemVersion { get; set; } = new Version(3, 5, 16, 0);
        public object GetDeviceAddressInUse() => null;
        public IPLCShellServiceHandler CreatePLCShellServiceHandler() => throw new NotSupportedException();
        public IAsyncResult BeginExecuteThreadedService(ITaggedServiceWriter service, AsyncCallback callback, object asyncState, int nManagedThreadId) =>
            BeginExecuteService(service, callback, asyncState);

        /// <summary>The reply to a redundancy service: the reply tag (129, complex) holding the given data tags.</summary>
        internal static TaggedServiceWriter Reply(params (int tag, Action<IDataNodeWriter> write)[] results)
        {
            var reply = new TaggedServiceWriter(0x0120, 0);
            IComplexNodeWriter mask = reply.AddComplexTag(129);
            foreach (var (tag, write) in results)
                write(mask.AddDataTag(tag, ContentAlignment.Align40));
            return reply;
        }

        sealed class Pending : IAsyncResult
        {
            readonly ManualResetEvent _done = new ManualResetEvent(false);
            internal Pending(object state) { AsyncState = state; }
            internal IServiceReader Reply;
            internal void Done() => _done.Set();
            public object AsyncState { get; }
            public WaitHandle AsyncWaitHandle => _done;
            public bool CompletedSynchronously => false;
            public bool IsCompleted => _done.WaitOne(0);
        }
    }
}
