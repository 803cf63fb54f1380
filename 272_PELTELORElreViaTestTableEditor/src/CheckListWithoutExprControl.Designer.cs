namespace PELTELOR.ElreVia.TestTableEditor
{
    partial class CheckListWithoutExprControl
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TableLayoutPanel _tlpMain;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvChecks;
        private System.Windows.Forms.FlowLayoutPanel _flpButtons;
        private System.Windows.Forms.Button _bAddCheck;
        private System.Windows.Forms.Button _bRemoveCheck;
        private System.Windows.Forms.ContextMenuStrip _contextMenu;
        private System.Windows.Forms.ToolStripMenuItem _tsmiCopy;
        private System.Windows.Forms.ToolStripMenuItem _tsmiCut;
        private System.Windows.Forms.ToolStripMenuItem _tsmiPaste;
        private System.Windows.Forms.ToolStripMenuItem _tsmiDelete;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CheckListWithoutExprControl));
            this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this._ttvChecks = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this._flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this._bAddCheck = new System.Windows.Forms.Button();
            this._bRemoveCheck = new System.Windows.Forms.Button();
            this._contextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._tsmiCopy = new System.Windows.Forms.ToolStripMenuItem();
            this._tsmiCut = new System.Windows.Forms.ToolStripMenuItem();
            this._tsmiPaste = new System.Windows.Forms.ToolStripMenuItem();
            this._tsmiDelete = new System.Windows.Forms.ToolStripMenuItem();
            this._tlpMain.SuspendLayout();
            this._flpButtons.SuspendLayout();
            this._contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _tlpMain
            // 
            resources.ApplyResources(this._tlpMain, "_tlpMain");
            this._tlpMain.Controls.Add(this._ttvChecks, 0, 0);
            this._tlpMain.Controls.Add(this._flpButtons, 0, 1);
            this._tlpMain.Name = "_tlpMain";
            // 
            // _ttvChecks
            // 
            this._ttvChecks.AllowColumnReorder = false;
            this._ttvChecks.AutoRestoreSelection = false;
            resources.ApplyResources(this._ttvChecks, "_ttvChecks");
            this._ttvChecks.BackColor = System.Drawing.SystemColors.Window;
            this._ttvChecks.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvChecks.DoNotShrinkColumnsAutomatically = false;
            this._ttvChecks.ForceFocusOnClick = false;
            this._ttvChecks.GridLines = false;
            this._ttvChecks.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvChecks.ImmediateEdit = true;
            this._ttvChecks.Indent = 20;
            this._ttvChecks.KeepColumnWidthsAdjusted = true;
            this._ttvChecks.Model = null;
            this._ttvChecks.MultiSelect = true;
            this._ttvChecks.Name = "_ttvChecks";
            this._ttvChecks.NoSearchStrings = false;
            this._ttvChecks.OnlyWhenFocused = false;
            this._ttvChecks.OpenEditOnDblClk = true;
            this._ttvChecks.ReadOnly = false;
            this._ttvChecks.Scrollable = true;
            this._ttvChecks.ShowLines = false;
            this._ttvChecks.ShowPlusMinus = false;
            this._ttvChecks.ShowRootLines = false;
            this._ttvChecks.ToggleOnDblClk = false;
            this._ttvChecks.MouseUp += new System.Windows.Forms.MouseEventHandler(this._ttvChecks_MouseUp);
            // 
            // _flpButtons
            // 
            resources.ApplyResources(this._flpButtons, "_flpButtons");
            this._flpButtons.Controls.Add(this._bAddCheck);
            this._flpButtons.Controls.Add(this._bRemoveCheck);
            this._flpButtons.Name = "_flpButtons";
            // 
            // _bAddCheck
            // 
            resources.ApplyResources(this._bAddCheck, "_bAddCheck");
            this._bAddCheck.Name = "_bAddCheck";
            this._bAddCheck.UseVisualStyleBackColor = true;
            this._bAddCheck.Click += new System.EventHandler(this._bAddCheck_Click);
            // 
            // _bRemoveCheck
            // 
            resources.ApplyResources(this._bRemoveCheck, "_bRemoveCheck");
            this._bRemoveCheck.Name = "_bRemoveCheck";
            this._bRemoveCheck.UseVisualStyleBackColor = true;
            this._bRemoveCheck.Click += new System.EventHandler(this._bRemoveCheck_Click);
            // 
            // _contextMenu
            // 
            this._contextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._tsmiCopy,
            this._tsmiCut,
            this._tsmiPaste,
            this._tsmiDelete});
            this._contextMenu.Name = "_contextMenu";
            resources.ApplyResources(this._contextMenu, "_contextMenu");
            // 
            // _tsmiCopy
            // 
            this._tsmiCopy.Name = "_tsmiCopy";
            resources.ApplyResources(this._tsmiCopy, "_tsmiCopy");
            this._tsmiCopy.Click += new System.EventHandler(this._tsmiCopy_Click);
            // 
            // _tsmiCut
            // 
            this._tsmiCut.Name = "_tsmiCut";
            resources.ApplyResources(this._tsmiCut, "_tsmiCut");
            this._tsmiCut.Click += new System.EventHandler(this._tsmiCut_Click);
            // 
            // _tsmiPaste
            // 
            this._tsmiPaste.Name = "_tsmiPaste";
            resources.ApplyResources(this._tsmiPaste, "_tsmiPaste");
            this._tsmiPaste.Click += new System.EventHandler(this._tsmiPaste_Click);
            // 
            // _tsmiDelete
            // 
            this._tsmiDelete.Name = "_tsmiDelete";
            resources.ApplyResources(this._tsmiDelete, "_tsmiDelete");
            this._tsmiDelete.Click += new System.EventHandler(this._tsmiDelete_Click);
            // 
            // CheckListWithoutExprControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tlpMain);
            this.Name = "CheckListWithoutExprControl";
            this._tlpMain.ResumeLayout(false);
            this._tlpMain.PerformLayout();
            this._flpButtons.ResumeLayout(false);
            this._flpButtons.PerformLayout();
            this._contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
