// Written for this build: the registered-addresses tab of the registered-areas page: the redundant address areas of the
// redundancy object (start address, size); the areas from the device description are shown but cannot be changed.
// Its context menu registers an area (218's RegisterAddressesDialog), edits or deletes the selected changeable one; a
// double click (or Enter) on a changeable row edits it.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class RegisteredAddressesTab : UserControl
    {
        private readonly IRedundancyEditorFrame _editorFrame;
        private readonly TreeTableModel _model = new TreeTableModel();
        private readonly TreeTableView _view = new TreeTableView();
        private readonly ToolStripMenuItem _editItem;
        private readonly ToolStripMenuItem _deleteItem;

        public RegisteredAddressesTab(IRedundancyEditorFrame editorFrame)
        {
            _editorFrame = editorFrame;
            _model.AddColumn(Properties.Resources.ColumnAddress, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(), null, true);
            _model.AddColumn(Properties.Resources.ColumnDescription, HorizontalAlignment.Left, new LabelTreeTableViewRenderer(), null, true);
            _view.Dock = DockStyle.Fill;
            _view.Model = _model;
            _view.ContextMenuStrip = new ContextMenuStrip();
            _view.ContextMenuStrip.Items.Add(Properties.Resources.DialogNameRegisterAddressRange, null, (sender, e) => RegisterArea());
            _editItem = new ToolStripMenuItem(Properties.Resources.DialogNameEditAddressRange, null, (sender, e) => EditArea());
            _deleteItem = new ToolStripMenuItem("Delete", null, (sender, e) => DeleteArea());
            _view.ContextMenuStrip.Items.AddRange(new ToolStripItem[] { _editItem, _deleteItem });
            // Only a row the user registered can be edited or deleted.
            _view.ContextMenuStrip.Opening += (sender, e) => _editItem.Enabled = _deleteItem.Enabled = SelectedChangeableArea() != null;
            // a row double clicked (or Enter on it)
            _view.NodeActivate += (sender, e) => EditArea();
            Controls.Add(_view);
        }

        /// <summary>The area of the selected row when the user may change it (registered by the user), else null.</summary>
        private IRedundantArea SelectedChangeableArea()
        {
            var node = _view.SelectedNodes.Count == 1 ? _view.GetModelNode(_view.SelectedNodes[0]) as RegisteredAddressesTreeTableNode : null;
            return node != null && node.Modifyable ? node.Area : null;
        }

        private void RegisterArea()
        {
            using (RegisterAddressesDialog dlg = new RegisterAddressesDialog())
            {
                dlg.Text = Properties.Resources.DialogNameRegisterAddressRange;
                if (dlg.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
                    return;
                _editorFrame.GetRedundancyObject(true).RegisterRedundantArea(dlg.StartAddress, dlg.AreaSize);
            }
            Reload();
        }

        /// <summary>The selected changeable area, given the dialog's start and size in the redundancy object to change (the row shows the one read: found by its id).</summary>
        private void EditArea()
        {
            IRedundantArea area = SelectedChangeableArea();
            if (area == null)
                return;
            using (RegisterAddressesDialog dlg = new RegisterAddressesDialog(area.Start, area.Size))
            {
                dlg.Text = Properties.Resources.DialogNameEditAddressRange;
                if (dlg.ShowDialog(APEnvironment.FrameForm) != DialogResult.OK)
                    return;
                IRedundantArea editable = _editorFrame.GetRedundancyObject(true).RedundantAreas.Find(a => a.Id == area.Id);
                editable.Start = dlg.StartAddress;
                editable.Size = dlg.AreaSize;
            }
            Reload();
        }

        private void DeleteArea()
        {
            IRedundantArea area = SelectedChangeableArea();
            if (area == null || APEnvironment.MessageService.Prompt(Properties.Resources.PromptDeleteArea, PromptChoice.YesNo, PromptResult.Yes, "PromptDeleteArea") != PromptResult.Yes)
                return;
            _editorFrame.GetRedundancyObject(true).RedundantAreas.RemoveAll(a => a.Id == area.Id);
            Reload();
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
