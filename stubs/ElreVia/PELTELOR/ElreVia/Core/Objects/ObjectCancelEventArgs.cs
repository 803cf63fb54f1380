// Stand-in of the host (IDE core) type ObjectCancelEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object of a project is about to be removed; a handler may cancel it.</summary>
    public class ObjectCancelEventArgs : EventArgs
    {
        public ObjectCancelEventArgs(int projectHandle, Guid objectGuid)
        {
            ProjectHandle = projectHandle;
            ObjectGuid = objectGuid;
        }

        /// <summary>The object of the project at the position below its parent (-1: not known).</summary>
        public ObjectCancelEventArgs(int projectHandle, Guid objectGuid, int nIndex)
            : this(projectHandle, objectGuid)
        {
            Index = nIndex;
        }

        /// <summary>The position of the object below its parent (-1 when not known).</summary>
        public int Index { get; } = -1;

        public int ProjectHandle { get; }

        public Guid ObjectGuid { get; }

        /// <summary>Cancels the operation; the object manager throws <paramref name="reason"/> to the caller.</summary>
        public void Cancel(Exception reason)
        {
            CancelReason = reason ?? new OperationCanceledException();
        }

        /// <summary>Why a handler cancelled; null when none did.</summary>
        public Exception CancelReason { get; private set; }

        /// <summary>The reason of the cancel (the same as CancelReason), or null.</summary>
        public Exception Exception
        {
            get { return CancelReason; }
        }
    }
}
