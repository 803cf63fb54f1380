// Stand-in of the host (IDE core) type InjectSingleInstanceAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>
    /// Injects an <see cref="ISingleInstanceProvider{T}"/> (or, with Shared, an
    /// <see cref="ISharedSingleInstanceProvider{T}"/>) for the one type that implements T.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class InjectSingleInstanceAttribute : Attribute
    {
        public bool Shared { get; set; }

        /// <summary>When set, a missing implementation is no error: the provider yields null.</summary>
        public bool Optional { get; set; }
    }
}
