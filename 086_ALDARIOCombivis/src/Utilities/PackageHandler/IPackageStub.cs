using System;

namespace ALDARIO.Combivis.Utilities.PackageHandler
{
    /// <summary>
    /// UI-Model representation of the package manager's IPackage interface.
    /// </summary>
    public interface IPackageStub
    {
        /// <summary>
        /// Display name.
        /// </summary>
        String Name { get; }

        /// <summary>
        /// Display description.
        /// </summary>
        String Description { get; }

        /// <summary>
        /// Package version.
        /// </summary>
        Version PackageVersion { get; }

        /// <summary>
        /// Minimal version of AutoInstall program to install this package.
        /// </summary>
        Version RequiredInstallerVersion { get; }

        /// <summary>
        /// Conceptually unique ID of this package. <see cref="IPackage.Id"/>
        /// </summary>
        Guid Id { get; }
    }
}
