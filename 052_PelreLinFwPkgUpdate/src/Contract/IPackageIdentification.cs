/*
 * Declares a package's settable identity: GUID, vendor, name, description and version.
 */
using System;

namespace PelreLin.FwPkg.Update.Contract
{
    public interface IPackageIdentification
    {
        Guid Id { get; set; }
        string Vendor { get; set; }
        string Name { get; set; }
        string Description { get; set; }
        Version Version { get; set; }
    }
}
