/*
 * Declares a versioned loader factory returning a numeric match for a target version.
 */
using System;

namespace PelreLin.FwPkg.Update.Contract
{
    public interface IPackageLoaderProvider
    {
        Version Version { get; }
        long GetMatch(Version targetVer);
        IPackageLoader Create();
    }
}
