// Stand-in of the host (IDE core) type LogHandledItemExceptionEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>An item had an error that the installation handled.</summary>
    public class LogHandledItemExceptionEventArgs : EventArgs
    {
        public LogHandledItemExceptionEventArgs(Exception exception, string itemName)
        {
            Exception = exception;
            ItemName = itemName;
        }

        public Exception Exception { get; }

        public string ItemName { get; }
    }
}
