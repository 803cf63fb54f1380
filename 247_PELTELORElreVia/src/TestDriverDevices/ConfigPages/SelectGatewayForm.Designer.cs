namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    partial class SelectGatewayForm
    {
        private System.ComponentModel.IContainer components;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvGateways;
        private System.Windows.Forms.Button _btnOK;
        private System.Windows.Forms.Button _btnCancel;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectGatewayForm));
            this._ttvGateways = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._btnOK = new System.Windows.Forms.Button();
            this._btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // _ttvGateways
            // 
            this._ttvGateways.BackColor = System.Drawing.SystemColors.Window;
            this._ttvGateways.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvGateways.DoNotShrinkColumnsAutomatically = false;
            this._ttvGateways.ForceFocusOnClick = false;
            this._ttvGateways.GridLines = true;
            this._ttvGateways.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
            this._ttvGateways.HideSelection = true;
            this._ttvGateways.ImmediateEdit = false;
            this._ttvGateways.Indent = 20;
            this._ttvGateways.KeepColumnWidthsAdjusted = true;
            resources.ApplyResources(this._ttvGateways, "_ttvGateways");
            this._ttvGateways.Model = null;
            this._ttvGateways.MultiSelect = false;
            this._ttvGateways.Name = "_ttvGateways";
            this._ttvGateways.OpenEditOnDblClk = false;
            this._ttvGateways.ReadOnly = false;
            this._ttvGateways.Scrollable = true;
            this._ttvGateways.ShowLines = false;
            this._ttvGateways.ShowPlusMinus = false;
            this._ttvGateways.ShowRootLines = false;
            this._ttvGateways.ToggleOnDblClk = false;
            this._ttvGateways.SelectionChanged += new System.EventHandler(this._ttvGateways_SelectionChanged);
            this._ttvGateways.DoubleClick += new System.EventHandler(this._ttvGateways_DoubleClick);
            // 
            // _btnOK
            // 
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._btnOK, "_btnOK");
            this._btnOK.Name = "_btnOK";
            this._btnOK.UseVisualStyleBackColor = true;
            // 
            // _btnCancel
            // 
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._btnCancel, "_btnCancel");
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            // 
            // SelectGatewayForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._ttvGateways);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectGatewayForm";
            this.ResumeLayout(false);
        }
    }
}
