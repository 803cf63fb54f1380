// Stand-in of the host (IDE core) type LogItemExceptionEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>An item could not be installed.</summary>
    public class LogItemExceptionEventArgs : EventArgs
    {
        public LogItemExceptionEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
