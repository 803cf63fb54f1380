// Stand-in of the host (IDE core) type CellBoundsPortion: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Which part of a cell's area <see cref="TreeTableViewNode.GetBounds"/> gives.</summary>
    public enum CellBoundsPortion
    {
        /// <summary>The whole cell.</summary>
        Bounds,
        ExceptExpandCollapseGlyphAndLines,
        Everything,
        /// <summary>The icon of the cell (the stand-in gives the whole cell).</summary>
        Icon,
        /// <summary>The text of the cell (the stand-in gives the whole cell).</summary>
        Label,
        /// <summary>The cell from its column's left edge (the stand-in gives the whole cell).</summary>
        ColumnOriented,
        /// <summary>The cell after the indent of its row's level (the stand-in gives the whole cell).</summary>
        Indented,
        /// <summary>The middle part of the cell (the stand-in gives the whole cell).</summary>
        Center,
        /// <summary>The caption part of the cell (218: its check box area; the stand-in gives the whole cell).</summary>
        Caption,
        // Other names of the members above. Keep them last: a member added after them would take an existing value.
        ALL = Everything,
        CENTER = Center,
        Text = Label,
        TextArea = Label,
        Value = Label,
        TextAndEditor = Label,
        // Names 034 uses (added for this build; numbered apart, since the members above end with other names).
        ExcludingNode = 100,
        /// <summary>The cell with its margins (the name 175's legacy renderer uses, added for this build; the stand-in gives the whole cell).</summary>
        OuterRectangle = 101,
        // Names 010 uses (added for this build).
        Cell = Bounds,
        // Names 029 uses (added for this build).
        All = Everything,
        TextRectangle = Label,
        // Names 141 uses (added for this build).
        ValueOnly = Label,
        // Names 277 uses (added for this build).
        ContentArea = Label,
        // Names 272 uses (added for this build).
        Content = Label,
        CellTextZone = Label,
        CellEditor = Bounds
    }
}
