/*
 * Exposes a package service through a get-only property.
 */
namespace PelreLin.FwPkg.Update.Contract
{
    public interface IPackageServiceProvider
    {
        IPackageService PackageService { get; }
    }
}
