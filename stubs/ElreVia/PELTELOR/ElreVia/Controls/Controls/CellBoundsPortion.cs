// Stand-in of the host (IDE core) type CellBoundsPortion: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Which part of a cell's area <see cref="TreeTableViewNode.GetBounds"/> gives.</summary>
    public enum CellBoundsPortion
    {
        /// <summary>The whole cell.</summary>
        Bounds,
        ExceptExpandCollapseGlyphAndLines,
        Everything
    }
}
