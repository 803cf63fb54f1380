using ALDARIO.Combivis.Controls;
using ALDARIO.Utilities.Diff.Engine;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Base.ParameterList.Compare.Diff
{
    /// <summary>
    /// Object list view that colors diff rows. OnFormatRow runs for each row: a collapsed no-change
    /// row becomes italic with cell events off, and any other row gets a background color from its
    /// span status, with cell events on only when some columns differ. OnFormatCell then lightens
    /// and bolds just those differing cells.
    /// </summary>
    public class ParameterDiffListView : ObjectListViewEx
    {
        protected override void OnFormatCell(BrightIdeasSoftware.FormatCellEventArgs e)
        {
            base.OnFormatCell(e);
            DiffParaEntryViewModel diffRow = (DiffParaEntryViewModel)(e.Model);
            // AllColumns includes hidden columns, so this index stays the same whatever columns
            // the user shows.
            int columnIdx = e.ListView.AllColumns.IndexOf(e.Column);
            if (diffRow.DifferingColumns.Contains(columnIdx))
            {
                // Lightens whichever row color OnFormatRow already set, so the highlighted cell
                // stays the same hue as its row.
                e.SubItem.BackColor = ControlPaint.LightLight(e.SubItem.BackColor);
                e.SubItem.Font = new Font(e.SubItem.Font, FontStyle.Bold);
            }
        }
        protected override void OnFormatRow(BrightIdeasSoftware.FormatRowEventArgs e)
        {
            base.OnFormatRow(e);
            if (e.Model is DiffParaEntryViewModelNoChangeSpan)
            {
                e.Item.Font = new Font(e.Item.Font, FontStyle.Italic);
                // With cell events off, OnFormatCell is not raised for this row and its cast to
                // DiffParaEntryViewModel never sees this type.
                e.UseCellFormatEvents = false;
            }
            else
            {
                DiffParaEntryViewModel item = (DiffParaEntryViewModel)(e.Model);
                e.Item.BackColor = getRowBackColor(item);
                e.UseCellFormatEvents = item.DifferingColumns.Count > 0;
            }
        }

        /// <summary>
        /// For Add, a row in the source list is LightGreen and one in the destination list
        /// LightGray; Remove swaps the two. Modify is Yellow and any other status White.
        /// </summary>
        private Color getRowBackColor(DiffParaEntryViewModel model)
        {
            switch (model.DiffResultSpan.Status)
            {
                case DiffResultSpanStatus.Add:
                    return (!model.IsInSoureList ? Color.LightGray : Color.LightGreen);
                case DiffResultSpanStatus.Remove:
                    return (!model.IsInSoureList ? Color.LightGreen : Color.LightGray);
                case DiffResultSpanStatus.Modify:
                    return Color.Yellow;
                default:
                    return Color.White;
            }
        }

    }
}
