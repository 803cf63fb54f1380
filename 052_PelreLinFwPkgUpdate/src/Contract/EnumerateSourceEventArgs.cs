using System;

namespace PelreLin.FwPkg.Update.Contract
{
    /// <summary>
    /// Carries the exception, if any, raised while package contents were enumerated.
    /// </summary>
    public class EnumerateSourceEventArgs : EventArgs
    {
        public Exception InnerException { get; private set; }

        /// <summary>
        /// ex may be null, so handlers must check InnerException before using it.
        /// </summary>
        public EnumerateSourceEventArgs(Exception ex)
        {
            InnerException = ex;
        }
    }
}
