/*
 * Dialog that lists gateways in a tree table and returns the one the user picks. The constructor
 * sets the list's model only outside design mode. The OK button is enabled only while exactly one
 * row is selected. After the dialog closes, SelectedGateway maps the first selected view row back
 * to its GatewayNode to read the gateway, or yields null when nothing is selected.
 */
using PELTELOR.ElreVia.Core.Online;

namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
	public class SelectGatewayForm : System.Windows.Forms.Form
	{
		public SelectGatewayForm()
		{
			InitializeComponent();

			// Skipped in design mode so the designer does not create the model.
			if (!this.DesignMode)
				_ttvGateways.Model = new GatewayListModel();
		}

		public IGateway SelectedGateway
		{
			get
			{
				if (_ttvGateways.SelectedNodes.Count == 0)
					return null;
				Controls.Controls.TreeTableViewNode ttvn = _ttvGateways.SelectedNodes[0];
				GatewayNode node = (GatewayNode)_ttvGateways.GetModelNode(ttvn);
				return node.Gateway;
			}
		}

		private void _ttvGateways_SelectionChanged(object sender, System.EventArgs e)
		{
			if (_ttvGateways.SelectedNodes.Count == 1)
				_btnOK.Enabled = true;
			else
				_btnOK.Enabled = false;
		}
		#region Dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		#endregion

		# region code from Visual Editor
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectGatewayForm));
			this._ttvGateways = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._btnOK = new System.Windows.Forms.Button();
			this._btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _ttvGateways
			// 
			this._ttvGateways.AllowColumnReorder = false;
			this._ttvGateways.AutoRestoreSelection = false;
			this._ttvGateways.BackColor = System.Drawing.SystemColors.Window;
			this._ttvGateways.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvGateways.DoNotShrinkColumnsAutomatically = false;
			this._ttvGateways.ForceFocusOnClick = false;
			this._ttvGateways.GridLines = true;
			this._ttvGateways.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._ttvGateways.ImmediateEdit = false;
			this._ttvGateways.Indent = 20;
			this._ttvGateways.KeepColumnWidthsAdjusted = true;
			resources.ApplyResources(this._ttvGateways, "_ttvGateways");
			this._ttvGateways.Model = null;
			this._ttvGateways.MultiSelect = false;
			this._ttvGateways.Name = "_ttvGateways";
			this._ttvGateways.NoSearchStrings = false;
			this._ttvGateways.OpenEditOnDblClk = false;
			this._ttvGateways.ReadOnly = false;
			this._ttvGateways.Scrollable = true;
			this._ttvGateways.ShowLines = false;
			this._ttvGateways.ShowPlusMinus = false;
			this._ttvGateways.ShowRootLines = false;
			this._ttvGateways.ToggleOnDblClk = false;
			this._ttvGateways.SelectionChanged += new System.EventHandler(this._ttvGateways_SelectionChanged);
			// 
			// _btnOK
			// 
			resources.ApplyResources(this._btnOK, "_btnOK");
			this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOK.Name = "_btnOK";
			this._btnOK.UseVisualStyleBackColor = true;
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			// 
			// SelectGatewayForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this._btnOK);
			this.Controls.Add(this._ttvGateways);
			this.Name = "SelectGatewayForm";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion
		#region Member Variables
		private System.ComponentModel.IContainer components;
		private Controls.Controls.TreeTableView _ttvGateways;
		private System.Windows.Forms.Button _btnOK;
		private System.Windows.Forms.Button _btnCancel;
		#endregion
	}
}
