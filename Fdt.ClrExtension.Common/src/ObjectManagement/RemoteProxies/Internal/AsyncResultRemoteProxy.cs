// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;
using System.Threading;

namespace Fdt.ClrExtension.Common.ObjectManagement.RemoteProxies.Internal
{
    /// <summary>
    /// The IAsyncResult of an asynchronous remote call, completed when the remote side reports it through the
    /// ReverseInvokeProxy under this Id.
    /// </summary>
    internal class AsyncResultRemoteProxy : IAsyncResult
    {
        private readonly ProgressCallback _progress;
        private readonly AsyncCallback _callback;
        private readonly ManualResetEvent _completedSignal = new ManualResetEvent(false);

        public AsyncResultRemoteProxy(ProgressCallback progress, AsyncCallback callback, object asyncState)
        {
            Id = Guid.NewGuid();
            _progress = progress;
            _callback = callback;
            AsyncState = asyncState;
        }

        public Guid Id { get; private set; }

        public object AsyncState { get; private set; }

        public WaitHandle AsyncWaitHandle
        {
            get { return _completedSignal; }
        }

        public bool CompletedSynchronously
        {
            get { return false; }
        }

        public bool IsCompleted { get; private set; }

        /// <summary>
        /// The remote call has ended; isCompleted is what the remote side reports. The waiting End call is released
        /// and the caller's callback runs.
        /// </summary>
        public void SetCompleted(bool isCompleted)
        {
            IsCompleted = isCompleted;
            _completedSignal.Set();
            if (_callback != null)
            {
                _callback(this);
            }
        }

        public void ReportProgress(ProgressInfo progressInfo)
        {
            if (_progress != null)
            {
                _progress(progressInfo, AsyncState);
            }
        }
    }
}
