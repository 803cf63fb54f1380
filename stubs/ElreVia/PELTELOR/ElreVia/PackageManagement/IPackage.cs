// Stand-in of the host (IDE core) type IPackage: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>A package (an add-on to install), as read from its file.</summary>
    public interface IPackage
    {
        Guid Id { get; }

        Version Version { get; }

        string Name { get; }
    }
}
