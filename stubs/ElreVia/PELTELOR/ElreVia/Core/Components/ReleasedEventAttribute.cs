// Stand-in of the host (IDE core) type ReleasedEventAttribute: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Marks an event as part of a released (stable) plug-in interface; it changes nothing at run time.</summary>
    [AttributeUsage(AttributeTargets.Event, AllowMultiple = false, Inherited = false)]
    public class ReleasedEventAttribute : Attribute
    {
    }
}
