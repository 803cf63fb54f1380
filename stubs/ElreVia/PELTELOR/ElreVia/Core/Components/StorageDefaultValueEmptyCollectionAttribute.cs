// Stand-in of the host (IDE core) type StorageDefaultValueEmptyCollectionAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>A stored collection member that the archive does not hold is taken as an empty collection.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class StorageDefaultValueEmptyCollectionAttribute : Attribute
    {
    }
}
