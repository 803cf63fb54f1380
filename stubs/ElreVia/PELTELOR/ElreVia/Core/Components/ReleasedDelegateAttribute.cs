// Stand-in of the host (IDE core) type ReleasedDelegateAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Marks a delegate as part of a released (stable) plug-in interface; it changes nothing at run time.</summary>
    [AttributeUsage(AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    public class ReleasedDelegateAttribute : Attribute
    {
    }
}
