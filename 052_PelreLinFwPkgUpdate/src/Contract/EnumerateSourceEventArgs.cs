/*
 * Wraps an exception for event handlers; the private setter fixes it at construction.
 */
using System;

namespace PelreLin.FwPkg.Update.Contract
{
    public class EnumerateSourceEventArgs : EventArgs
    {
        public System.Exception InnerException { get; private set; }

        public EnumerateSourceEventArgs(System.Exception ex)
        {
            InnerException = ex;
        }
    }
}
