// Stand-in of the host (IDE core) type IPackageEngine9: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>The package engine: knows the packages (add-ons) installed into this installation.</summary>
    public interface IPackageEngine9
    {
        IPackageInstallationInfo[] GetInstalledPackages();

        bool IsPackageInstalled(Guid packageId, Version version);

        /// <summary>Reads a package from its (compressed) file; throws InvalidOperationException when it is no package.</summary>
        IPackage LoadCompressedPackage(System.IO.Stream stream);

        /// <summary>A new installation of the package (from the file at the path).</summary>
        IPackageInstallationContext CreateContext(IPackage package, InstallationMode mode, bool bHideInUi, string stPackageFilePath);

        /// <summary>True when an installation can ask for elevated rights (user account control).</summary>
        bool SupportsUAC();

        /// <summary>Installs as Install, asking for elevated rights where needed.</summary>
        bool UACAwareInstall(IPackageInstallationContext context, string stPackageFilePath);

        /// <summary>Installs the package of the installation; false when it failed.</summary>
        bool Install(IPackageInstallationContext context);

        /// <summary>Runs what the package asks to be done after its installation.</summary>
        void ExecutePostInstallActions(IPackageInstallationContext context);
    }
}
