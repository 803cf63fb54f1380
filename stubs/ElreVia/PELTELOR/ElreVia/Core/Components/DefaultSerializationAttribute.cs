// Stand-in of the host (IDE core) type DefaultSerializationAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Stores a property or field of an archivable object under the name given.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class DefaultSerializationAttribute : Attribute
    {
        public DefaultSerializationAttribute(string stName)
        {
            Name = stName;
        }

        /// <summary>The key is given by <see cref="StorageName"/>.</summary>
        public DefaultSerializationAttribute()
        {
        }

        /// <summary>The key the value is stored under.</summary>
        public string Name { get; private set; }

        /// <summary>The key the value is stored under (the same as <see cref="Name"/>, set by name).</summary>
        /// <summary>The name the value is stored by (the same as Name).</summary>
        public string ValueName
        {
            get { return Name; }
        }

        public string StorageName
        {
            get { return Name; }
            set { Name = value; }
        }
    }
}
