// Stand-in of the host (IDE core) type ProjectSavingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A project is about to be saved; a handler may cancel it with the reason.</summary>
    public class ProjectSavingEventArgs : EventArgs
    {
        public ProjectSavingEventArgs(int nProjectHandle)
        {
            ProjectHandle = nProjectHandle;
        }

        public int ProjectHandle { get; }

        /// <summary>The reason the save was cancelled; null when it was not.</summary>
        public Exception CancellationReason { get; private set; }

        public void Cancel(Exception reason)
        {
            CancellationReason = reason ?? new OperationCanceledException();
        }
    }
}
