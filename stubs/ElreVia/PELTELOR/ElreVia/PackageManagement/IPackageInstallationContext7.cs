// Stand-in of the host (IDE core) type IPackageInstallationContext7: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>Newer face of an installation: tells its progress and what it did.</summary>
    public interface IPackageInstallationContext7 : IPackageInstallationContext
    {
        event EventHandler<ComponentProgressEventArgs> ComponentProgress;

        event EventHandler<ItemProgressEventArgs> ItemProgress;

        event EventHandler<LogHandledItemExceptionEventArgs> LogHandledItemException;

        event EventHandler<LogItemEventArgs> LogItem;

        event EventHandler<LogItemExceptionEventArgs> LogItemException;

        event EventHandler<LogItemInfoEventArgs> LogItemInfo;
    }
}
