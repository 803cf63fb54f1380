// Stand-in of the host (IDE core) type StorageVersionAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>The version of the host since which a persistent class (or member) is stored in this form.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum | AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public class StorageVersionAttribute : Attribute
    {
        public StorageVersionAttribute(string stVersion)
        {
            Version = new Version(stVersion);
        }

        /// <summary>The version is given by <see cref="VersionAdded"/>.</summary>
        public StorageVersionAttribute()
        {
        }

        public Version Version { get; private set; }

        /// <summary>The version as text (the same as <see cref="Version"/>, set by name).</summary>
        public string VersionAdded
        {
            get { return Version?.ToString(); }
            set { Version = value == null ? null : new Version(value); }
        }
    }
}
