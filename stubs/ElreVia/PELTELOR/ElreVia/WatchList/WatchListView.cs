// Stand-in of the host (IDE core) type WatchListView: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.WatchList
{
    /// <summary>
    /// A watch list: a tree table of watched expressions with their type, value, prepared value and comment, as
    /// editors show it online. The stand-in has no online variables, so it shows no rows; its columns are sized to
    /// their texts whenever it is shown or refilled.
    /// </summary>
    [TypeGuid("{3D0E5B71-9A64-4C2F-8E17-6B2C4F90A5D3}")]
    public class WatchListView : UserControl, IWatchListView6, IWatchListView4, INotifyOnVisibilityChanged
    {
        readonly TreeTableView _treeTableView = new TreeTableView { Dock = DockStyle.Fill };
        bool _bInUpdateColumnWidths;
        string _stSelectedExpression;

        public WatchListView()
        {
            Controls.Add(_treeTableView);
            Refill();
        }

        public Control Control
        {
            get { return this; }
        }

        public string InstancePath { get; set; }

        public bool ReadOnly { get; set; }

        public Guid PersistenceGuid { get; set; }

        public Guid PersistenceGuid2 { get; set; }

        public int ProjectHandle { get; private set; }

        public Guid ObjectGuid { get; private set; }

        /// <summary>Shows the watch list of the object's variables.</summary>
        public void SetObject(int nProjectHandle, Guid objectGuid)
        {
            ProjectHandle = nProjectHandle;
            ObjectGuid = objectGuid;
            Refill();
        }

        /// <summary>Builds the table anew: its columns and the rows of the watched expressions (none in the stand-in).</summary>
        public void Refill()
        {
            var model = new TreeTableModel();
            foreach (string stColumn in new[] { "Expression", "Type", "Value", "Prepared value", "Comment" })
                model.AddColumn(stColumn, HorizontalAlignment.Left, null, null, true);
            _treeTableView.Model = model;
            UpdateColumnWidths(false);
        }

        /// <summary>Sizes the columns to their texts, once the window exists.</summary>
        void UpdateColumnWidths(bool bInitial)
        {
            if (_bInUpdateColumnWidths)
                return;
            _bInUpdateColumnWidths = true;
            try
            {
                if (IsHandleCreated)
                    _treeTableView.AdjustColumnWidths();
            }
            finally
            {
                _bInUpdateColumnWidths = false;
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            UpdateColumnWidths(true);
        }

        public void OnVisibilityChanged(bool bVisible)
        {
            if (bVisible)
                UpdateColumnWidths(false);
        }

        public void EnableVisibilityChangeNotification()
        {
        }

        /// <summary>The selected expression (the stand-in's list has no rows: the expression last selected), or null.</summary>
        public string GetSelectedExpression(bool bFullPath, out bool bFound)
        {
            bFound = _stSelectedExpression != null;
            return _stSelectedExpression;
        }

        public void SelectExpression(string stExpression)
        {
            _stSelectedExpression = stExpression;
        }

        /// <summary>The stand-in's list offers no standard commands.</summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }
    }
}
