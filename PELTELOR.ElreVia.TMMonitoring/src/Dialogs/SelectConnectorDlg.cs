// Missing code of part 265 (the older monitoring test driver; not shipped with it), written for this build with only
// the members its callers use.
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia.TMMonitoring.Dialogs
{
    /// <summary>Lets the user pick one connector of a device from a table of its connectors.</summary>
    public class SelectConnectorDlg : Form
    {
        readonly TreeTableView _view = new TreeTableView { Dock = DockStyle.Fill, ReadOnly = true };
        TreeModel _model;

        public SelectConnectorDlg()
        {
            Text = "Select connector";
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(_view);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>Shows the connectors; the one whose id is stSelectedConnectorId is selected.</summary>
        public void Init(IConnectorCollection connectors, string stSelectedConnectorId)
        {
            _model = new TreeModel(connectors);
            _view.Model = _model;
            ConnectorNode node = _model.GetNode(stSelectedConnectorId);
            if (node != null)
                _view.GetViewNode(node).Selected = true;
        }

        /// <summary>The connector of the selected row; null when none is.</summary>
        public IConnector SelectedConnector
        {
            get
            {
                foreach (TreeTableViewNode selected in _view.SelectedNodes)
                    return ((ConnectorNode)_view.GetModelNode(selected)).Connector;
                return null;
            }
        }
    }
}
