namespace PELTELOR.ElreVia.Ethercat.EditorPages
{
	partial class EtherCATMasterOverviewPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.ToolStrip _toolStrip;
		private System.Windows.Forms.ToolStripButton _btUpdateHistory;
		private System.Windows.Forms.ToolStripButton _btAutoUpdate;
		private System.Windows.Forms.Timer _timer = new System.Windows.Forms.Timer();
		private ElreVia.Controls.Controls.TreeTableView _parametersTree;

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

		#region Component Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EtherCATMasterOverviewPage));
			this._parametersTree = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
			this._toolStrip = new System.Windows.Forms.ToolStrip();
			this._btUpdateHistory = new System.Windows.Forms.ToolStripButton();
			this._btAutoUpdate = new System.Windows.Forms.ToolStripButton();
			this._toolStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// _parametersTree
			// 
			this._parametersTree.AllowColumnReorder = false;
			resources.ApplyResources(this._parametersTree, "_parametersTree");
			this._parametersTree.AutoRestoreSelection = false;
			this._parametersTree.BackColor = System.Drawing.SystemColors.Window;
			this._parametersTree.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this._parametersTree.DoNotShrinkColumnsAutomatically = true;
			this._parametersTree.ForceFocusOnClick = false;
			this._parametersTree.GridLines = true;
			this._parametersTree.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._parametersTree.HideSelection = false;
			this._parametersTree.ImmediateEdit = true;
			this._parametersTree.Indent = 20;
			this._parametersTree.KeepColumnWidthsAdjusted = false;
			this._parametersTree.Model = null;
			this._parametersTree.MultiSelect = true;
			this._parametersTree.Name = "_parametersTree";
			this._parametersTree.NoSearchStrings = false;
			this._parametersTree.OnlyWhenFocused = false;
			this._parametersTree.OpenEditOnDblClk = true;
			this._parametersTree.ReadOnly = false;
			this._parametersTree.Scrollable = true;
			this._parametersTree.ShowLines = true;
			this._parametersTree.ShowPlusMinus = true;
			this._parametersTree.ShowRootLines = true;
			this._parametersTree.ToggleOnDblClk = false;
			// 
			// _toolStrip
			// 
			resources.ApplyResources(this._toolStrip, "_toolStrip");
			this._toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			this._toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._btUpdateHistory, this._btAutoUpdate });
			this._toolStrip.Name = "_toolStrip";
			this._toolStrip.TabStop = true;
			// 
			// _btUpdateHistory
			// 
			this._btUpdateHistory.Name = "_btUpdateHistory";
			resources.ApplyResources(this._btUpdateHistory, "_btUpdateHistory");
			this._btUpdateHistory.Click += new System.EventHandler(this._btUpdateHistory_Click);
			// 
			// _btAutoUpdate
			// 
			this._btAutoUpdate.CheckOnClick = true;
			this._btAutoUpdate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
			resources.ApplyResources(this._btAutoUpdate, "_btAutoUpdate");
			this._btAutoUpdate.Name = "_btAutoUpdate";
			this._btAutoUpdate.Click += new System.EventHandler(this._btAutoUpdate_Click);
			// 
			// EtherCATMasterOverviewPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._toolStrip);
			this.Controls.Add(this._parametersTree);
			this.Name = "EtherCATMasterOverviewPage";
			this._toolStrip.ResumeLayout(false);
			this._toolStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
	}
}
