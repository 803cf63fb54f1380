// Stand-in of the host (IDE core) type IPackageInstallationInfo: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>A package (add-on) installed into this installation.</summary>
    public interface IPackageInstallationInfo
    {
        Guid Id { get; }

        Version Version { get; }

        string Name { get; }
    }
}
