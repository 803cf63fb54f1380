// Part 134's own code that was not shipped (namespace Fdt.ClrExtension.Common), written for this build with only the
// members the part's files use; compiled into 134_FdtClrExtensionCommon (one assembly with the proxies).
namespace Fdt.ClrExtension.Common.ObjectManagement.Interfaces
{
    /// <summary>
    /// Holds the proxies that must stay alive although no local caller references them (the remote side still
    /// raises events on them).
    /// </summary>
    public interface IManagedObjectTable
    {
        void KeepAlive(object proxy);

        void AllowCollection(object proxy);
    }
}
