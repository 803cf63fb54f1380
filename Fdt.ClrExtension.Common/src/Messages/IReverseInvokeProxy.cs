// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using System;

namespace Fdt.ClrExtension.Common.Messages
{
    /// <summary>
    /// Calls from the remote side back into a proxy: completion and progress of its asynchronous calls, and events
    /// of the remote object.
    /// </summary>
    public interface IReverseInvokeProxy
    {
        void InvokeAsyncCallback(Guid asyncInvokeId, bool isCompleted);

        void InvokeProgressCallback(Guid asyncInvokeId, Fdt.ProgressInfo progressInfo);

        void OnEventRaised(string eventName, object[] parameters);
    }
}
