// Stand-in of the host (IDE core) type IPackageInstallationInfo2: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>An installed package with the libraries and plug-ins it brought.</summary>
    public interface IPackageInstallationInfo2 : IPackageInstallationInfo
    {
        IEnumerable<ILibraryInfo> LibraryInfos { get; }

        IEnumerable<IPluginInfo> PluginInfos { get; }
    }
}
