// Stand-in of the host (IDE core) type TabularDeclarationEditor: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.WatchList;

namespace PELTELOR.ElreVia.TabularDeclarationEditor
{
    /// <summary>
    /// The table declaration editor of an object: a table of the declared variables (column 2 the name). Online it
    /// shows the watch list of the object's variables in place of the table.
    /// </summary>
    public class TabularDeclarationEditor : UserControl, ITabularDeclarationEditor2
    {
        static readonly Guid WATCH_LIST_VIEW = new Guid("{3D0E5B71-9A64-4C2F-8E17-6B2C4F90A5D3}");

        IWatchListView _watchListView;
        readonly TreeTableView _declarationTable = new TreeTableView { Dock = DockStyle.Fill };

        public TabularDeclarationEditor()
        {
            Controls.Add(_declarationTable);
        }

        /// <summary>The table of the declared variables, one row for each declaration line.</summary>
        public TreeTableView DeclarationTable
        {
            get { return _declarationTable; }
        }

        public int ProjectHandle { get; set; }

        public Guid ObjectGuid { get; set; }

        /// <summary>Whether the editor shows the object online (its watch list).</summary>
        public bool Online { get; set; }

        /// <summary>Online: shows the watch list of the object; offline: removes it.</summary>
        public void AdaptOnlineMode()
        {
            if (!Online)
            {
                if (_watchListView != null)
                {
                    Controls.Remove(_watchListView.Control);
                    _watchListView.Dispose();
                    _watchListView = null;
                }
                return;
            }
            if (_watchListView == null)
            {
                _watchListView = ComponentManager.Singleton.CreateInstance<IWatchListView>(WATCH_LIST_VIEW);
                _watchListView.Control.Dock = DockStyle.Fill;
                Controls.Add(_watchListView.Control);
                // In front of the declaration table, in its place.
                Controls.SetChildIndex(_watchListView.Control, 0);
            }
            (_watchListView as IWatchListView6)?.SetObject(ProjectHandle, ObjectGuid);
        }

        /// <summary>Selects the row of the declaration line at the position (line id and offset, see PositionHelper).</summary>
        public void Select(long nPosition, int nLength)
        {
            long nLineId;
            short nOffset;
            PositionHelper.SplitPosition(nPosition, out nLineId, out nOffset);
            TreeTableViewNodeCollection rows = _declarationTable.Nodes;
            int nRowCount = rows.Count;
            int nLine = nLineId >= 0 && nLineId < nRowCount ? (int)nLineId : -1;
            if (nLine >= 0)
                rows[nLine].Selected = true;
        }

        /// <summary>Reads the object again (after it changed outside the editor).</summary>
        public void Reload()
        {
            AdaptOnlineMode();
        }
    }
}
