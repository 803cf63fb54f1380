// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
using Fdt.ClrExtension.Common.Messages;

namespace Fdt.ClrExtension.Common.ObjectManagement.Interfaces
{
    /// <summary>
    /// The channel that carries invocations to the process holding the real object.
    /// </summary>
    public interface IGenericInvocation
    {
        InvokeResult Invoke(InvokeRequest request);
    }
}
