// Stand-in of the host (IDE core) type ColumnWidthAdjuster: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Sets the columns of a tree table view to given shares (in percent) of its width.</summary>
    public class ColumnWidthAdjuster
    {
        readonly TreeTableView _view;
        readonly int[] _percentages;

        public ColumnWidthAdjuster(TreeTableView view, int[] percentages)
        {
            if (view == null)
                throw new ArgumentNullException("view");
            _view = view;
            _percentages = percentages ?? new int[0];
        }

        /// <summary>Columns without a share keep their width.</summary>
        public void SetColumnsWidths()
        {
            IList<TreeTableColumn> columns = _view.Columns;
            for (int i = 0; i < columns.Count && i < _percentages.Length; i++)
                columns[i].Width = _view.ClientSize.Width * _percentages[i] / 100;
            _view.Invalidate();
        }
    }
}
