// Stand-in of the host (IDE core) type InjectMultipleInstancesAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>
    /// Injects an <see cref="IMultipleInstancesProvider{T}"/> (or, with Shared, an
    /// <see cref="ISharedMultipleInstancesProvider{T}"/>) for all types that implement T.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class InjectMultipleInstancesAttribute : Attribute
    {
        public bool Shared { get; set; }

        public bool Optional { get; set; }
    }
}
