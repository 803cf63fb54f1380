// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;

namespace Fdt.ClrExtension.Common.Surrogate
{
    /// <summary>
    /// Runs work on the thread that owns the surrogate's user interface.
    /// </summary>
    internal interface ISynchronizationContext
    {
        void Post(Action action);
    }
}
