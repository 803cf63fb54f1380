/*
 * Holds a package's identity; each new instance gets a fresh random Id, empty vendor, name and
 * description, and Constants.DEFAULT_VERSION as version.
 */
using System;

namespace PelreLin.FwPkg.Update
{
    public class PackageIdentification : Contract.IPackageIdentification
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Vendor { get; set; } = string.Empty;
        public string Name { get; set; } = string.Empty;
        public string Description { get; set; } = string.Empty;
        public Version Version { get; set; } = new Version(Constants.DEFAULT_VERSION);
    }
}
