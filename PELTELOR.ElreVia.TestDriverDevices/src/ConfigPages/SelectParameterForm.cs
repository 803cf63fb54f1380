// Missing code of part 247 (not shipped with it), written for this build: the dialog in which the parameter control picks a
// parameter of a device (or of one of its connectors) from the device's tree (SelectParameterModel).
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    internal class SelectParameterForm : Form
    {
        readonly TreeTableView _tree = new TreeTableView();

        /// <param name="device">The device; null when none is chosen (the tree stays empty unless a connector is given).</param>
        /// <param name="connector">An explicit connector chosen instead of a device: the tree lists it with its host parameters.</param>
        /// <param name="bDeviceParameter">The device's parameters; else its connectors with their host parameters.</param>
        internal SelectParameterForm(IDeviceObject device, IConnector connector, bool bDeviceParameter)
        {
            Text = Strings.SelectParameter_Column_Name;
            Size = new Size(420, 480);
            StartPosition = FormStartPosition.CenterParent;

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            _tree.Dock = DockStyle.Fill;
            _tree.ReadOnly = true;
            _tree.MultiSelect = false;
            if (device != null || connector != null)
                _tree.Model = new SelectParameterModel(device, connector, bDeviceParameter);
            Controls.Add(_tree);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            FormClosing += OnFormClosing;
        }

        /// <summary>The id of the chosen parameter; empty for none.</summary>
        internal string ParameterID { get; private set; } = string.Empty;

        /// <summary>The id of the chosen sub element (dotted below the parameter); empty for the parameter itself.</summary>
        internal string SubelementID { get; private set; } = string.Empty;

        /// <summary>The id of the connector whose host parameter is chosen; empty for a device parameter.</summary>
        internal string ConnectorID { get; private set; } = string.Empty;

        void OnFormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult != DialogResult.OK)
                return;
            SelectParameterNode node = null;
            if (_tree.SelectedNodes.Count > 0)
                node = _tree.GetModelNode(_tree.SelectedNodes[0]) as SelectParameterNode;
            if (!Take(node))
            {
                // Only a parameter or an element below one is an answer.
                e.Cancel = true;
            }
        }

        /// <summary>Reads the ids from the chosen node and its parents; false when it is no parameter or element.</summary>
        internal bool Take(SelectParameterNode node)
        {
            if (node == null || (node.Type != SelectParameterNodeType.Parameter && node.Type != SelectParameterNodeType.DataElement))
                return false;
            string stSub = string.Empty;
            ITreeTableNode current = node;
            while (current is SelectParameterNode n && n.Type == SelectParameterNodeType.DataElement)
            {
                stSub = stSub.Length == 0 ? n.ID : n.ID + "." + stSub;
                current = n.Parent;
            }
            var parameter = current as SelectParameterNode;
            if (parameter == null || parameter.Type != SelectParameterNodeType.Parameter)
                return false;
            var connector = parameter.Parent as SelectParameterNode;
            ParameterID = parameter.ID;
            SubelementID = stSub;
            ConnectorID = connector != null && connector.Type == SelectParameterNodeType.Connector ? connector.ID : string.Empty;
            return true;
        }
    }
}
