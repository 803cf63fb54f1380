// Stand-in of the host (IDE core) type INavigatorControl: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>A navigator (tree view of a project's objects).</summary>
    public interface INavigatorControl
    {
        /// <summary>The structured view the navigator shows (e.g. the devices view).</summary>
        Guid StructuredViewGuid { get; }
    }
}
