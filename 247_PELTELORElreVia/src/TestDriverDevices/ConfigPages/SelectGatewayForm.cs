/*
 * Lets the user pick a gateway from a list model shown in a tree table. OK is enabled only while
 * exactly one row is selected, and double-clicking with a row selected accepts the dialog.
 * SelectedGateway maps the first selected row back to its GatewayNode's gateway, or returns null
 * when nothing is selected.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    public partial class SelectGatewayForm : Form
    {
        public SelectGatewayForm()
        {
            InitializeComponent();
            if (!this.DesignMode)
            {
                _ttvGateways.Model = new GatewayListModel();
            }
        }

        public IGateway SelectedGateway
        {
            get 
            {
                if (_ttvGateways.SelectedNodes.Count == 0)
                    return null;
                else
                {
                    Controls.Controls.TreeTableViewNode node = _ttvGateways.SelectedNodes[0];
                    return (_ttvGateways.GetModelNode(node) as GatewayNode).Gateway;
                }
            }
        }

        private void _ttvGateways_SelectionChanged(object sender, EventArgs e)
        {
            if (_ttvGateways.SelectedNodes.Count == 1)
            {
                _btnOK.Enabled = true;
            }
            else
            {
                _btnOK.Enabled = false;
            }
        }

        private void _ttvGateways_DoubleClick(object sender, EventArgs e)
        {
            if (_ttvGateways.SelectedNodes.Count == 0)
                return;
            // Setting DialogResult on a modal form closes it, just as the OK button does.
            DialogResult = DialogResult.OK;
        }
    }
}
