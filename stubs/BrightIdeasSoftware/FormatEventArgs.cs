// Stand-in of the ObjectListView library (not served): arguments of the row and cell format events.
using System;

namespace BrightIdeasSoftware
{
    public class FormatRowEventArgs : EventArgs
    {
        public ObjectListView ListView { get; internal set; }
        public OLVListItem Item { get; internal set; }
        public object Model { get { return Item == null ? null : Item.RowObject; } }
        public int RowIndex { get; internal set; }
        /// <summary>Whether the cells of this row get a FormatCell event.</summary>
        public bool UseCellFormatEvents { get; set; }
    }

    public class FormatCellEventArgs : FormatRowEventArgs
    {
        public int ColumnIndex { get; internal set; }
        public OLVColumn Column { get; internal set; }
        public OLVListSubItem SubItem { get; internal set; }
        public object CellValue { get { return Column == null ? null : Column.GetValue(Model); } }
    }
}
