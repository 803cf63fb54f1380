// Stand-in of the host (IDE core) type DiffDisplayMode: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>
    /// How a diff viewer shows the two sides: side by side (the default, text), in one column, or graphically; the
    /// data-sync variants keep the viewer's data in step with a graphical or text view beside it.
    /// </summary>
    [Flags]
    public enum DiffDisplayMode
    {
        None = 0,

        Default = 0x1,
        SplitView = Default,
        Text = Default,

        SingleColumn = 0x2,
        SingleColumnView = SingleColumn,

        Graphical = 0x4,

        TextDataSync = Text | 0x10,
        GraphicalDataSync = Graphical | 0x10
    }
}
