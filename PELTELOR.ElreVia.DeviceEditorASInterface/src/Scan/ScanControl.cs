// Written for this build: the AS-Interface plug-in's own scan tree (not shipped): the slaves found on the bus, one row each.
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Scan
{
    /// <summary>The table of the slaves a scan found (address, IO code, ID codes, new address).</summary>
    internal class ScanControl : UserControl
    {
        readonly TreeTableView _tree = new TreeTableView { Dock = DockStyle.Fill };

        public ScanControl()
        {
            Controls.Add(_tree);
        }

        /// <summary>The rows shown (the slaves of the last scan).</summary>
        public List<ASiSlaveNode> Nodes { get; } = new List<ASiSlaveNode>();

        public void DisplaySlaves(List<SlaveConfig> slaves)
        {
            var model = new DefaultTreeTableModel();
            foreach (string stColumn in new[] { "Address", "IO", "ID", "ID1", "ID2", "New address" })
                model.AddColumn(stColumn, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            Nodes.Clear();
            foreach (SlaveConfig slave in slaves)
            {
                var node = new ASiSlaveNode(slave, model, model.Sentinel);
                Nodes.Add(node);
                model.AddRootNode(node);
            }
            _tree.Model = model;
        }
    }
}
