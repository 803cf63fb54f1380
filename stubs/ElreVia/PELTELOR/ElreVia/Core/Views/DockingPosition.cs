// Stand-in of the host (IDE core) type DockingPosition: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>Where a view can be docked in the main window.</summary>
    [Flags]
    public enum DockingPosition
    {
        Floating = 1,
        Left = 2,
        Right = 4,
        Top = 8,
        Bottom = 16,
        Center = 32,
        AnySide = Left | Right | Top | Bottom,
        /// <summary>In the document area (as an editor).</summary>
        Document = 64,
        // Other names of the members above.
        Float = Floating,
        // The name 272 uses (added for this build): in a window of its own.
        Window = 128
    }
}
