// Written for this build: the completed result the communication page keeps when a gateway/controller connect could not
// even be started (its callback then shows the gateway/controller offline).
using System;
using System.Threading;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class ConnectFailedAsyncRes : IAsyncResult
    {
        private readonly ManualResetEvent _waitHandle = new ManualResetEvent(true);

        public ConnectFailedAsyncRes(object asyncState)
        {
            AsyncState = asyncState;
        }

        public object AsyncState { get; }

        public WaitHandle AsyncWaitHandle => _waitHandle;

        public bool CompletedSynchronously => true;

        public bool IsCompleted => true;
    }
}
