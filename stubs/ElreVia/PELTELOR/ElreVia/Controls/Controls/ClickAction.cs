// Stand-in of the host (IDE core) type ClickAction: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>What a click into the margin does.</summary>
    public enum ClickAction
    {
        None,
        SelectLine,
        SelectBlock,
        AddLineToSelection
    }
}
