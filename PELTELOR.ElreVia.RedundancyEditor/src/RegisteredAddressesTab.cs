// Written for this build: the registered-addresses tab of the registered-areas page: the redundant address areas of the
// redundancy object (start address, size); the areas from the device description are shown but cannot be changed.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class RegisteredAddressesTab : UserControl
    {
        private readonly IRedundancyEditorFrame _editorFrame;
        private readonly TreeTableModel _model = new TreeTableModel();
        private readonly TreeTableView _view = new TreeTableView();

        public RegisteredAddressesTab(IRedundancyEditorFrame editorFrame)
        {
            _editorFrame = editorFrame;
            _model.AddColumn(Properties.Resources.ColumnAddress, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(), null, true);
            _model.AddColumn(Properties.Resources.ColumnDescription, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(), null, true);
            _view.Dock = DockStyle.Fill;
            _view.Model = _model;
            Controls.Add(_view);
        }

        /// <summary>The rows, one per redundant area, in the order of the redundancy object.</summary>
        internal TreeTableModel Model => _model;

        /// <summary>Rebuilds the rows from the redundancy object's areas (the device description's first, not changeable).</summary>
        public void Reload()
        {
            _model.ClearRootNodes();
            IRedundancyObject rdObj = _editorFrame.GetRedundancyObject(false);
            if (rdObj == null)
                return;
            foreach (IRedundantArea area in rdObj.DefaultRedundantAreas ?? new List<IRedundantArea>())
                _model.AddRootNode(new RegisteredAddressesTreeTableNode(area, false));
            foreach (IRedundantArea area in rdObj.RedundantAreas ?? new List<IRedundantArea>())
                _model.AddRootNode(new RegisteredAddressesTreeTableNode(area, !area.FromDevDesc));
        }

        /// <summary>
        /// Selects the row of the area a checker message points at (position <see cref="RedundancyChecker.lErrorAreaPosition"/>,
        /// offset = index of the area in the redundancy object's areas); false when the position is no area of this tab.
        /// </summary>
        public bool TrySelect(long lPosition, int nOffset, int nLength)
        {
            if (lPosition != RedundancyChecker.lErrorAreaPosition)
                return false;
            IRedundancyObject rdObj = _editorFrame.GetRedundancyObject(false);
            if (rdObj?.RedundantAreas == null || nOffset < 0 || nOffset >= rdObj.RedundantAreas.Count)
                return false;
            IRedundantArea area = rdObj.RedundantAreas[nOffset];
            for (int i = 0; i < _model.Sentinel.ChildCount; i++)
            {
                if (((RegisteredAddressesTreeTableNode)_model.Sentinel.GetChild(i)).Area == area)
                {
                    SelectedIndex = i;
                    if (i < _view.Nodes.Count)
                    {
                        _view.Nodes[i].Selected = true;
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>The row last selected through <see cref="TrySelect"/> (-1: none).</summary>
        internal int SelectedIndex { get; private set; } = -1;
    }
}
