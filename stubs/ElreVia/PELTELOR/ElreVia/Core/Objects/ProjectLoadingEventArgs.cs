// Stand-in of the host (IDE core) type ProjectLoadingEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;
using System.IO;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A project is about to be loaded from the stream; a handler may cancel it with the reason.</summary>
    public class ProjectLoadingEventArgs : EventArgs
    {
        public ProjectLoadingEventArgs(Stream stream)
        {
            Stream = stream;
        }

        public Stream Stream { get; }

        /// <summary>The reason the load was cancelled; null when it was not.</summary>
        public Exception CancellationReason { get; private set; }

        public void Cancel(Exception reason)
        {
            CancellationReason = reason ?? new OperationCanceledException();
        }
    }
}
