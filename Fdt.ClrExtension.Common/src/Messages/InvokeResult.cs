// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;

namespace Fdt.ClrExtension.Common.Messages
{
    /// <summary>
    /// Outcome of an invocation: the returned value, or the exception the invoked member threw.
    /// </summary>
    public class InvokeResult
    {
        public InvokeResult(object returnValue, Exception exception)
        {
            ReturnValue = returnValue;
            Exception = exception;
        }

        public object ReturnValue { get; private set; }

        public Exception Exception { get; private set; }
    }
}
