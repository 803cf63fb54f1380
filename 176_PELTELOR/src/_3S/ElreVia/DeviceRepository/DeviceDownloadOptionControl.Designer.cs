namespace PELTELOR.ElreVia.DeviceRepository
{
    partial class DeviceDownloadOptionControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceDownloadOptionControl));
			this._downloadServerLabel = new System.Windows.Forms.Label();
			this._urlsView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._standardDownloadServerTextBox = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// _downloadServerLabel
			// 
			resources.ApplyResources(this._downloadServerLabel, "_downloadServerLabel");
			this._downloadServerLabel.Name = "_downloadServerLabel";
			// 
			// _urlsView
			// 
			resources.ApplyResources(this._urlsView, "_urlsView");
			this._urlsView.BackColor = System.Drawing.SystemColors.Window;
			this._urlsView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._urlsView.DoNotShrinkColumnsAutomatically = false;
			this._urlsView.ForceFocusOnClick = false;
			this._urlsView.GridLines = true;
			this._urlsView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._urlsView.HideSelection = false;
			this._urlsView.ImmediateEdit = false;
			this._urlsView.Indent = 20;
			this._urlsView.KeepColumnWidthsAdjusted = false;
			this._urlsView.Model = null;
			this._urlsView.MultiSelect = true;
			this._urlsView.Name = "_urlsView";
			this._urlsView.NoSearchStrings = false;
			this._urlsView.OpenEditOnDblClk = true;
			this._urlsView.ReadOnly = false;
			this._urlsView.Scrollable = true;
			this._urlsView.ShowLines = false;
			this._urlsView.ShowPlusMinus = false;
			this._urlsView.ShowRootLines = false;
			this._urlsView.ToggleOnDblClk = false;
			this._urlsView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.OnServersTreeTableViewKeyDown);
			// 
			// _standardDownloadServerTextBox
			// 
			resources.ApplyResources(this._standardDownloadServerTextBox, "_standardDownloadServerTextBox");
			this._standardDownloadServerTextBox.BackColor = System.Drawing.SystemColors.Control;
			this._standardDownloadServerTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this._standardDownloadServerTextBox.Name = "_standardDownloadServerTextBox";
			this._standardDownloadServerTextBox.ReadOnly = true;
			// 
			// $this
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._standardDownloadServerTextBox);
			this.Controls.Add(this._urlsView);
			this.Controls.Add(this._downloadServerLabel);
			this.Name = "LibraryDownloadOptionControl";
			this.ResumeLayout(false);
			this.PerformLayout();

        }

		private System.Windows.Forms.Label _downloadServerLabel;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _urlsView;
        private System.Windows.Forms.TextBox _standardDownloadServerTextBox;

        #endregion
    }
}
