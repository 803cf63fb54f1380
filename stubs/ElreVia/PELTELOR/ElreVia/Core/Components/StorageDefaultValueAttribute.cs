// Stand-in of the host (IDE core) type StorageDefaultValueAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>The value a stored member takes when the archive does not hold it.</summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false)]
    public sealed class StorageDefaultValueAttribute : Attribute
    {
        public StorageDefaultValueAttribute(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }
    }
}
