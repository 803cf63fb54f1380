// Stand-in of the ObjectListView library (not served): a details ListView built from model objects through OLVColumns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace BrightIdeasSoftware
{
    public class ObjectListView : ListView, ISupportInitialize
    {
        private readonly List<OLVColumn> _allColumns = new List<OLVColumn>();
        private List<object> _objects = new List<object>();

        public ObjectListView()
        {
            View = View.Details;
            FullRowSelect = true;
        }

        /// <summary>Every column of the list (the shown ones are in Columns).</summary>
        public List<OLVColumn> AllColumns
        {
            get
            {
                foreach (OLVColumn column in Columns.OfType<OLVColumn>())
                    if (!_allColumns.Contains(column))
                        _allColumns.Add(column);
                return _allColumns;
            }
        }

        public bool UseCellFormatEvents { get; set; }

        public IEnumerable Objects { get { return _objects; } }

        public event EventHandler<FormatRowEventArgs> FormatRow;
        public event EventHandler<FormatCellEventArgs> FormatCell;

        /// <summary>Shows these objects, one row each.</summary>
        public virtual void SetObjects(IEnumerable collection)
        {
            _objects = collection == null ? new List<object>() : collection.Cast<object>().ToList();
            BeginUpdate();
            try
            {
                Items.Clear();
                var columns = AllColumns.Where(c => Columns.Contains(c)).OrderBy(c => c.Index).ToList();
                for (int row = 0; row < _objects.Count; row++)
                {
                    object model = _objects[row];
                    var item = new OLVListItem(model);
                    item.SubItems.Clear();
                    bool first = true;
                    foreach (OLVColumn column in columns)
                    {
                        if (first)
                        {
                            item.Text = column.GetStringValue(model);
                            first = false;
                        }
                        else
                            item.SubItems.Add(new OLVListSubItem(column.GetStringValue(model)));
                    }
                    Items.Add(item);
                    var rowArgs = new FormatRowEventArgs { ListView = this, Item = item, RowIndex = row, UseCellFormatEvents = UseCellFormatEvents };
                    OnFormatRow(rowArgs);
                    if (rowArgs.UseCellFormatEvents)
                    {
                        for (int c = 1; c < columns.Count && c < item.SubItems.Count; c++)
                        {
                            item.UseItemStyleForSubItems = false;
                            var sub = item.SubItems[c] as OLVListSubItem;
                            if (sub == null)
                                continue;
                            OnFormatCell(new FormatCellEventArgs { ListView = this, Item = item, RowIndex = row, Column = columns[c], ColumnIndex = c, SubItem = sub, UseCellFormatEvents = true });
                        }
                    }
                }
            }
            finally
            {
                EndUpdate();
            }
        }

        protected virtual void OnFormatRow(FormatRowEventArgs args)
        {
            FormatRow?.Invoke(this, args);
        }

        protected virtual void OnFormatCell(FormatCellEventArgs args)
        {
            FormatCell?.Invoke(this, args);
        }

        /// <summary>The model object of the row at this index (null outside the list).</summary>
        public object GetModelObject(int index)
        {
            return index >= 0 && index < Items.Count ? ((OLVListItem)Items[index]).RowObject : null;
        }

        /// <summary>The index of the (first) selected row, -1 without one; setting it selects only that row.</summary>
        public int SelectedIndex
        {
            get { return SelectedIndices.Count > 0 ? SelectedIndices[0] : -1; }
            set
            {
                SelectedIndices.Clear();
                if (value >= 0 && value < Items.Count)
                    SelectedIndices.Add(value);
            }
        }

        public object SelectedObject
        {
            get { return GetModelObject(SelectedIndex); }
        }

        /// <summary>The model objects of the checked rows.</summary>
        public IEnumerable CheckedObjectsEnumerable
        {
            get { return CheckedItems.Cast<OLVListItem>().Select(i => i.RowObject).ToList(); }
        }

        public IList CheckedObjects
        {
            get { return CheckedItems.Cast<OLVListItem>().Select(i => i.RowObject).ToList(); }
        }

        private bool _initializing;

        /// <summary>Designer code brackets its settings with these: the column widths it sets meanwhile raise no
        /// ColumnWidthChanged (as a list whose window is not made yet raises none).</summary>
        public void BeginInit()
        {
            _initializing = true;
        }

        public void EndInit()
        {
            _initializing = false;
        }

        protected override void OnColumnWidthChanged(ColumnWidthChangedEventArgs e)
        {
            if (!_initializing)
                base.OnColumnWidthChanged(e);
        }
    }
}
