namespace PELTELOR.ElreVia.TestDriverIECUnitTestWin.TestScript {
	partial class IecUnitTestPage {
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IecUnitTestPage));
			this._librariesLabel = new System.Windows.Forms.Label();
			this._librariesTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._categoriesBlacklistLabel = new System.Windows.Forms.Label();
			this._categoriesBlacklistTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._functionsBlacklistTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._functionsBlacklistLabel = new System.Windows.Forms.Label();
			this._tbTitle = new System.Windows.Forms.TextBox();
			this._labelTitle = new System.Windows.Forms.Label();
			this._tbDeviceReadTimeout = new System.Windows.Forms.TextBox();
			this._labelDeviceReadTimeout = new System.Windows.Forms.Label();
			this._cbSingleAppMode = new System.Windows.Forms.CheckBox();
			this._labelLoginRetries = new System.Windows.Forms.Label();
			this._tbLoginRetries = new System.Windows.Forms.TextBox();
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._functionsWhiteListTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._categoriesWhitelistTreeTableView = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._categoriesWhitelistLabel = new System.Windows.Forms.Label();
			this._functionsWhitelistLabel = new System.Windows.Forms.Label();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this._tableLayoutPanel.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _librariesLabel
			// 
			resources.ApplyResources(this._librariesLabel, "_librariesLabel");
			this._tableLayoutPanel.SetColumnSpan(this._librariesLabel, 2);
			this._librariesLabel.Name = "_librariesLabel";
			// 
			// _librariesTreeTableView
			// 
			this._librariesTreeTableView.AllowColumnReorder = false;
			this._librariesTreeTableView.AutoRestoreSelection = false;
			resources.ApplyResources(this._librariesTreeTableView, "_librariesTreeTableView");
			this._librariesTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._librariesTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._tableLayoutPanel.SetColumnSpan(this._librariesTreeTableView, 2);
			this._librariesTreeTableView.DoNotShrinkColumnsAutomatically = true;
			this._librariesTreeTableView.ForceFocusOnClick = false;
			this._librariesTreeTableView.GridLines = false;
			this._librariesTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._librariesTreeTableView.ImmediateEdit = false;
			this._librariesTreeTableView.Indent = 20;
			this._librariesTreeTableView.KeepColumnWidthsAdjusted = true;
			this._librariesTreeTableView.Model = null;
			this._librariesTreeTableView.MultiSelect = false;
			this._librariesTreeTableView.Name = "_librariesTreeTableView";
			this._librariesTreeTableView.NoSearchStrings = false;
			this._librariesTreeTableView.OnlyWhenFocused = false;
			this._librariesTreeTableView.OpenEditOnDblClk = true;
			this._librariesTreeTableView.ReadOnly = false;
			this._librariesTreeTableView.Scrollable = true;
			this._librariesTreeTableView.ShowLines = true;
			this._librariesTreeTableView.ShowPlusMinus = false;
			this._librariesTreeTableView.ShowRootLines = false;
			this._librariesTreeTableView.ToggleOnDblClk = false;
			//
			// _categoriesBlacklistLabel
			//
			this._categoriesBlacklistLabel.AutoEllipsis = true;
			resources.ApplyResources(this._categoriesBlacklistLabel, "_categoriesBlacklistLabel");
			this._categoriesBlacklistLabel.Name = "_categoriesBlacklistLabel";
			this.toolTip1.SetToolTip(this._categoriesBlacklistLabel, resources.GetString("_categoriesBlacklistLabel.ToolTip"));
			// 
			// _categoriesBlacklistTreeTableView
			// 
			this._categoriesBlacklistTreeTableView.AllowColumnReorder = false;
			this._categoriesBlacklistTreeTableView.AutoRestoreSelection = false;
			resources.ApplyResources(this._categoriesBlacklistTreeTableView, "_categoriesBlacklistTreeTableView");
			this._categoriesBlacklistTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._categoriesBlacklistTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._categoriesBlacklistTreeTableView.DoNotShrinkColumnsAutomatically = true;
			this._categoriesBlacklistTreeTableView.ForceFocusOnClick = false;
			this._categoriesBlacklistTreeTableView.GridLines = false;
			this._categoriesBlacklistTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._categoriesBlacklistTreeTableView.ImmediateEdit = false;
			this._categoriesBlacklistTreeTableView.Indent = 20;
			this._categoriesBlacklistTreeTableView.KeepColumnWidthsAdjusted = true;
			this._categoriesBlacklistTreeTableView.Model = null;
			this._categoriesBlacklistTreeTableView.MultiSelect = false;
			this._categoriesBlacklistTreeTableView.Name = "_categoriesBlacklistTreeTableView";
			this._categoriesBlacklistTreeTableView.NoSearchStrings = false;
			this._categoriesBlacklistTreeTableView.OnlyWhenFocused = false;
			this._categoriesBlacklistTreeTableView.OpenEditOnDblClk = true;
			this._categoriesBlacklistTreeTableView.ReadOnly = false;
			this._categoriesBlacklistTreeTableView.Scrollable = true;
			this._categoriesBlacklistTreeTableView.ShowLines = true;
			this._categoriesBlacklistTreeTableView.ShowPlusMinus = false;
			this._categoriesBlacklistTreeTableView.ShowRootLines = false;
			this._categoriesBlacklistTreeTableView.ToggleOnDblClk = false;
			// 
			// _functionsBlacklistTreeTableView
			// 
			this._functionsBlacklistTreeTableView.AllowColumnReorder = false;
			this._functionsBlacklistTreeTableView.AutoRestoreSelection = false;
			resources.ApplyResources(this._functionsBlacklistTreeTableView, "_functionsBlacklistTreeTableView");
			this._functionsBlacklistTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._functionsBlacklistTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._functionsBlacklistTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._functionsBlacklistTreeTableView.ForceFocusOnClick = false;
			this._functionsBlacklistTreeTableView.GridLines = false;
			this._functionsBlacklistTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._functionsBlacklistTreeTableView.ImmediateEdit = false;
			this._functionsBlacklistTreeTableView.Indent = 20;
			this._functionsBlacklistTreeTableView.KeepColumnWidthsAdjusted = true;
			this._functionsBlacklistTreeTableView.Model = null;
			this._functionsBlacklistTreeTableView.MultiSelect = false;
			this._functionsBlacklistTreeTableView.Name = "_functionsBlacklistTreeTableView";
			this._functionsBlacklistTreeTableView.NoSearchStrings = false;
			this._functionsBlacklistTreeTableView.OnlyWhenFocused = false;
			this._functionsBlacklistTreeTableView.OpenEditOnDblClk = true;
			this._functionsBlacklistTreeTableView.ReadOnly = false;
			this._functionsBlacklistTreeTableView.Scrollable = true;
			this._functionsBlacklistTreeTableView.ShowLines = true;
			this._functionsBlacklistTreeTableView.ShowPlusMinus = false;
			this._functionsBlacklistTreeTableView.ShowRootLines = false;
			this._functionsBlacklistTreeTableView.ToggleOnDblClk = false;
			//
			// _functionsBlacklistLabel
			//
			resources.ApplyResources(this._functionsBlacklistLabel, "_functionsBlacklistLabel");
			this._functionsBlacklistLabel.AutoEllipsis = true;
			this._functionsBlacklistLabel.Name = "_functionsBlacklistLabel";
			this.toolTip1.SetToolTip(this._functionsBlacklistLabel, resources.GetString("_functionsBlacklistLabel.ToolTip"));
			// 
			// _tbTitle
			// 
			resources.ApplyResources(this._tbTitle, "_tbTitle");
			this._tbTitle.Name = "_tbTitle";
			// 
			// _labelTitle
			// 
			resources.ApplyResources(this._labelTitle, "_labelTitle");
			this._labelTitle.Name = "_labelTitle";
			// 
			// _tbDeviceReadTimeout
			// 
			resources.ApplyResources(this._tbDeviceReadTimeout, "_tbDeviceReadTimeout");
			this._tbDeviceReadTimeout.Name = "_tbDeviceReadTimeout";
			// 
			// _labelDeviceReadTimeout
			// 
			resources.ApplyResources(this._labelDeviceReadTimeout, "_labelDeviceReadTimeout");
			this._labelDeviceReadTimeout.Name = "_labelDeviceReadTimeout";
			// 
			// _cbSingleAppMode
			// 
			resources.ApplyResources(this._cbSingleAppMode, "_cbSingleAppMode");
			this._tableLayoutPanel.SetColumnSpan(this._cbSingleAppMode, 2);
			this._cbSingleAppMode.Name = "_cbSingleAppMode";
			this._cbSingleAppMode.UseVisualStyleBackColor = true;
			this._cbSingleAppMode.CheckedChanged += new System.EventHandler(this._cbSingleAppMode_CheckedChanged);
			// 
			// _labelLoginRetries
			// 
			resources.ApplyResources(this._labelLoginRetries, "_labelLoginRetries");
			this._labelLoginRetries.Name = "_labelLoginRetries";
			// 
			// _tbLoginRetries
			// 
			resources.ApplyResources(this._tbLoginRetries, "_tbLoginRetries");
			this._tbLoginRetries.Name = "_tbLoginRetries";
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
			this._tableLayoutPanel.Controls.Add(this._labelTitle, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._tbLoginRetries, 1, 2);
			this._tableLayoutPanel.Controls.Add(this._tbTitle, 1, 0);
			this._tableLayoutPanel.Controls.Add(this._labelLoginRetries, 0, 2);
			this._tableLayoutPanel.Controls.Add(this._labelDeviceReadTimeout, 0, 1);
			this._tableLayoutPanel.Controls.Add(this._tbDeviceReadTimeout, 1, 1);
			this._tableLayoutPanel.Controls.Add(this._librariesLabel, 0, 3);
			this._tableLayoutPanel.Controls.Add(this._librariesTreeTableView, 0, 4);
			this._tableLayoutPanel.Controls.Add(this._cbSingleAppMode, 0, 6);
			this._tableLayoutPanel.Controls.Add(this.tableLayoutPanel1, 0, 5);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this._tableLayoutPanel.SetColumnSpan(this.tableLayoutPanel1, 2);
			this.tableLayoutPanel1.Controls.Add(this._functionsWhiteListTreeTableView, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this._categoriesWhitelistTreeTableView, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._categoriesBlacklistLabel, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._functionsBlacklistLabel, 1, 2);
			this.tableLayoutPanel1.Controls.Add(this._functionsBlacklistTreeTableView, 1, 3);
			this.tableLayoutPanel1.Controls.Add(this._categoriesBlacklistTreeTableView, 1, 1);
			this.tableLayoutPanel1.Controls.Add(this._categoriesWhitelistLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._functionsWhitelistLabel, 0, 2);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _functionsWhiteListTreeTableView
			// 
			this._functionsWhiteListTreeTableView.AllowColumnReorder = false;
			this._functionsWhiteListTreeTableView.AutoRestoreSelection = false;
			resources.ApplyResources(this._functionsWhiteListTreeTableView, "_functionsWhiteListTreeTableView");
			this._functionsWhiteListTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._functionsWhiteListTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._functionsWhiteListTreeTableView.DoNotShrinkColumnsAutomatically = false;
			this._functionsWhiteListTreeTableView.ForceFocusOnClick = false;
			this._functionsWhiteListTreeTableView.GridLines = false;
			this._functionsWhiteListTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._functionsWhiteListTreeTableView.ImmediateEdit = false;
			this._functionsWhiteListTreeTableView.Indent = 20;
			this._functionsWhiteListTreeTableView.KeepColumnWidthsAdjusted = true;
			this._functionsWhiteListTreeTableView.Model = null;
			this._functionsWhiteListTreeTableView.MultiSelect = false;
			this._functionsWhiteListTreeTableView.Name = "_functionsWhiteListTreeTableView";
			this._functionsWhiteListTreeTableView.NoSearchStrings = false;
			this._functionsWhiteListTreeTableView.OnlyWhenFocused = false;
			this._functionsWhiteListTreeTableView.OpenEditOnDblClk = true;
			this._functionsWhiteListTreeTableView.ReadOnly = false;
			this._functionsWhiteListTreeTableView.Scrollable = true;
			this._functionsWhiteListTreeTableView.ShowLines = true;
			this._functionsWhiteListTreeTableView.ShowPlusMinus = false;
			this._functionsWhiteListTreeTableView.ShowRootLines = false;
			this._functionsWhiteListTreeTableView.ToggleOnDblClk = false;
			// 
			// _categoriesWhitelistTreeTableView
			// 
			this._categoriesWhitelistTreeTableView.AllowColumnReorder = false;
			this._categoriesWhitelistTreeTableView.AutoRestoreSelection = false;
			resources.ApplyResources(this._categoriesWhitelistTreeTableView, "_categoriesWhitelistTreeTableView");
			this._categoriesWhitelistTreeTableView.BackColor = System.Drawing.SystemColors.Window;
			this._categoriesWhitelistTreeTableView.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._categoriesWhitelistTreeTableView.DoNotShrinkColumnsAutomatically = true;
			this._categoriesWhitelistTreeTableView.ForceFocusOnClick = false;
			this._categoriesWhitelistTreeTableView.GridLines = false;
			this._categoriesWhitelistTreeTableView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this._categoriesWhitelistTreeTableView.ImmediateEdit = false;
			this._categoriesWhitelistTreeTableView.Indent = 20;
			this._categoriesWhitelistTreeTableView.KeepColumnWidthsAdjusted = true;
			this._categoriesWhitelistTreeTableView.Model = null;
			this._categoriesWhitelistTreeTableView.MultiSelect = false;
			this._categoriesWhitelistTreeTableView.Name = "_categoriesWhitelistTreeTableView";
			this._categoriesWhitelistTreeTableView.NoSearchStrings = false;
			this._categoriesWhitelistTreeTableView.OnlyWhenFocused = false;
			this._categoriesWhitelistTreeTableView.OpenEditOnDblClk = true;
			this._categoriesWhitelistTreeTableView.ReadOnly = false;
			this._categoriesWhitelistTreeTableView.Scrollable = true;
			this._categoriesWhitelistTreeTableView.ShowLines = true;
			this._categoriesWhitelistTreeTableView.ShowPlusMinus = false;
			this._categoriesWhitelistTreeTableView.ShowRootLines = false;
			this._categoriesWhitelistTreeTableView.ToggleOnDblClk = false;
			// 
			// _categoriesWhitelistLabel
			// 
			resources.ApplyResources(this._categoriesWhitelistLabel, "_categoriesWhitelistLabel");
			this._categoriesWhitelistLabel.AutoEllipsis = true;
			this._categoriesWhitelistLabel.Name = "_categoriesWhitelistLabel";
			this.toolTip1.SetToolTip(this._categoriesWhitelistLabel, resources.GetString("_categoriesWhitelistLabel.ToolTip"));
			// 
			// _functionsWhitelistLabel
			// 
			resources.ApplyResources(this._functionsWhitelistLabel, "_functionsWhitelistLabel");
			this._functionsWhitelistLabel.AutoEllipsis = true;
			this._functionsWhitelistLabel.Name = "_functionsWhitelistLabel";
			this.toolTip1.SetToolTip(this._functionsWhitelistLabel, resources.GetString("_functionsWhitelistLabel.ToolTip"));
			// 
			// toolTip1
			//
			this.toolTip1.Popup += new System.Windows.Forms.PopupEventHandler(this.toolTip1_Popup);
			// 
			// IecUnitTestPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "IecUnitTestPage";
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.Label _librariesLabel;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _librariesTreeTableView;
		private System.Windows.Forms.Label _categoriesBlacklistLabel;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _categoriesBlacklistTreeTableView;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _functionsBlacklistTreeTableView;
		private System.Windows.Forms.Label _functionsBlacklistLabel;
		private System.Windows.Forms.TextBox _tbTitle;
		private System.Windows.Forms.Label _labelTitle;
		private System.Windows.Forms.TextBox _tbDeviceReadTimeout;
		private System.Windows.Forms.Label _labelDeviceReadTimeout;
		private System.Windows.Forms.CheckBox _cbSingleAppMode;
		private System.Windows.Forms.Label _labelLoginRetries;
		private System.Windows.Forms.TextBox _tbLoginRetries;
		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label _categoriesWhitelistLabel;
		private System.Windows.Forms.Label _functionsWhitelistLabel;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _functionsWhiteListTreeTableView;
		private PELTELOR.ElreVia.Controls.Controls.TreeTableView _categoriesWhitelistTreeTableView;
        private System.Windows.Forms.ToolTip toolTip1;
    }
}
