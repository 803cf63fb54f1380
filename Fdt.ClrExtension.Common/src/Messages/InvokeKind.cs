// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
namespace Fdt.ClrExtension.Common.Messages
{
    /// <summary>
    /// What an invocation does with the named member of the remote object.
    /// </summary>
    public enum InvokeKind
    {
        PropertyGet,
        PropertySet,
        Method,
        BeginAsyncMethod,
        EndAsyncMethod,
        CancelAsyncMethod
    }
}
