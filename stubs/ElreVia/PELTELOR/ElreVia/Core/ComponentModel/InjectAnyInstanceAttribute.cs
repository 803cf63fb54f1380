// Stand-in of the host (IDE core) type InjectAnyInstanceAttribute : a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    /// <summary>Injects an <see cref="IAnyInstanceProvider{T}"/>.</summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = true)]
    public class InjectAnyInstanceAttribute : Attribute
    {
    }
}
