/*
 * Lets the user pick one connector from a tree table built over a connector collection. Init must
 * run before the form is shown. It installs the model and preselects the node that matches the
 * given id, if one is found. SelectedConnector returns the connector of the single selected row,
 * or null otherwise. OK is enabled only while a row is selected.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TestDriverDevices;

namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	public partial class SelectConnectorForm : Form
	{
        public SelectConnectorForm()
		{
			InitializeComponent();
		}

		public void Init(IConnectorCollection connectors, string stSelectedConnectorId)
		{
			TreeModel model = new TreeModel(connectors);

			_ttvConnectors.Model = model;

			ConnectorNode node = model.GetNode(stSelectedConnectorId);
			if (node != null)
				_ttvConnectors.GetViewNode(node).Selected = true;

		}
		
		public IConnector SelectedConnector
		{
			get 
			{
				if (_ttvConnectors.SelectedNodes.Count == 1)
				{
                    Controls.Controls.TreeTableViewNode node = _ttvConnectors.SelectedNodes[0];
                    return (_ttvConnectors.GetModelNode(node) as ConnectorNode).Connector;
				}
				else
					return null;
			}
		}

        private void _ttvConnectors_SelectionChanged(object sender, EventArgs e)
        {
            _btnOk.Enabled = _ttvConnectors.SelectedNodes.Count > 0;
        }

	}
}
