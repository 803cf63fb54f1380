// Stand-in of the host (IDE core) type NavigatorControlObjectNodeState: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.NavigatorControl
{
    /// <summary>The state of a navigator row.</summary>
    [Flags]
    public enum NavigatorControlObjectNodeState
    {
        Focused = 1,
        Selected = 2,
        Hovered = 4
    }
}
