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

        /// <summary>The key the value is stored under.</summary>
        public string Name { get; private set; }
    }
}
