namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	partial class SelectConnectorForm
	{
		private System.ComponentModel.IContainer components;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvConnectors;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button _btnCancel;
		private System.Windows.Forms.Button _btnOk;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectConnectorForm));
			this._ttvConnectors = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this.label1 = new System.Windows.Forms.Label();
			this._btnCancel = new System.Windows.Forms.Button();
			this._btnOk = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _ttvConnectors
			// 
			resources.ApplyResources(this._ttvConnectors, "_ttvConnectors");
			this._ttvConnectors.BackColor = System.Drawing.SystemColors.Window;
			this._ttvConnectors.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._ttvConnectors.DoNotShrinkColumnsAutomatically = false;
			this._ttvConnectors.ForceFocusOnClick = false;
			this._ttvConnectors.GridLines = true;
			this._ttvConnectors.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._ttvConnectors.HideSelection = true;
			this._ttvConnectors.ImmediateEdit = false;
			this._ttvConnectors.Indent = 20;
			this._ttvConnectors.KeepColumnWidthsAdjusted = true;
			this._ttvConnectors.Model = null;
			this._ttvConnectors.MultiSelect = false;
			this._ttvConnectors.Name = "_ttvConnectors";
			this._ttvConnectors.OpenEditOnDblClk = false;
			this._ttvConnectors.ReadOnly = false;
			this._ttvConnectors.Scrollable = true;
			this._ttvConnectors.ShowLines = false;
			this._ttvConnectors.ShowPlusMinus = false;
			this._ttvConnectors.ShowRootLines = false;
			this._ttvConnectors.ToggleOnDblClk = false;
			this._ttvConnectors.SelectionChanged += new System.EventHandler(this._ttvConnectors_SelectionChanged);
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _btnCancel
			// 
			resources.ApplyResources(this._btnCancel, "_btnCancel");
			this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._btnCancel.Name = "_btnCancel";
			this._btnCancel.UseVisualStyleBackColor = true;
			// 
			// _btnOk
			// 
			resources.ApplyResources(this._btnOk, "_btnOk");
			this._btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this._btnOk.Name = "_btnOk";
			this._btnOk.UseVisualStyleBackColor = true;
			// 
			// SelectConnectorForm
			// 
			this.AcceptButton = this._btnOk;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._btnCancel;
			this.Controls.Add(this._btnOk);
			this.Controls.Add(this._btnCancel);
			this.Controls.Add(this.label1);
			this.Controls.Add(this._ttvConnectors);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SelectConnectorForm";
			this.ShowIcon = false;
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
