// Stand-in of the host (IDE core) type OnlineCancelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online operation on the object (e.g. a login to an application) is about to start; a handler may cancel.</summary>
    public class OnlineCancelEventArgs : EventArgs
    {
        public OnlineCancelEventArgs(Guid objectGuid)
        {
            ObjectGuid = objectGuid;
        }

        public Guid ObjectGuid { get; }

        /// <summary>Cancels the operation; the online manager throws <paramref name="reason"/> to the caller.</summary>
        public void Cancel(Exception reason)
        {
            CancelReason = reason ?? new OperationCanceledException();
        }

        public Exception CancelReason { get; private set; }
    }
}
