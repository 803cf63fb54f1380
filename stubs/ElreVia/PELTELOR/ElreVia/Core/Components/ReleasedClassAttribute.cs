// Stand-in of the host (IDE core) type ReleasedClassAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Marks a class as part of a released (stable) plug-in interface; it changes nothing at run time.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public class ReleasedClassAttribute : Attribute
    {
    }
}
