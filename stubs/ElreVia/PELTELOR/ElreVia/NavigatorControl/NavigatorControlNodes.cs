// Stand-in of the host (IDE core) type NavigatorControlNodes: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>
    /// Members of the host's INavigatorControl that the stand-in's interface leaves out (parts and tests implement it): they
    /// call the navigator's own member (of INavigatorControl2) when it has one.
    /// </summary>
    public static class NavigatorControlNodes
    {
        extension(INavigatorControl navigator)
        {
            /// <summary>Redraws the nodes of these objects (the navigator's UpdateNodes; without one: nothing to redraw).</summary>
            public void UpdateNodes(params Guid[] objectGuids)
            {
                if (navigator == null)
                    throw new ArgumentNullException(nameof(navigator));
                (navigator as INavigatorControl2)?.UpdateNodes(objectGuids ?? new Guid[0]);
            }
        }
    }
}
