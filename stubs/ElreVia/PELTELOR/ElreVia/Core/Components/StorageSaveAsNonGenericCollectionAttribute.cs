// Stand-in of the host (IDE core) type StorageSaveAsNonGenericCollectionAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Marks a collection member that the archive stores as a plain (non-generic) collection.</summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class StorageSaveAsNonGenericCollectionAttribute : Attribute
    {
        public StorageSaveAsNonGenericCollectionAttribute()
        {
        }

        /// <summary>stVersions: the storage versions (a range such as "3.3.0.0-3.5.0.255") written the plain way.</summary>
        public StorageSaveAsNonGenericCollectionAttribute(string stVersions)
        {
            Versions = stVersions;
        }

        public string Versions { get; }
    }
}
