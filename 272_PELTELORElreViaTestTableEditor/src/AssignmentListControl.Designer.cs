namespace PELTELOR.ElreVia.TestTableEditor
{
    partial class AssignmentListControl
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AssignmentListControl));
            this._tlpMain = new System.Windows.Forms.TableLayoutPanel();
            this._flpButtons = new System.Windows.Forms.FlowLayoutPanel();
            this._bAddNewInput = new System.Windows.Forms.Button();
            this._bRemoveInput = new System.Windows.Forms.Button();
            this._ttvInputs = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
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
            this._tlpMain.Controls.Add(this._flpButtons, 0, 1);
            this._tlpMain.Controls.Add(this._ttvInputs, 0, 0);
            this._tlpMain.Name = "_tlpMain";
            // 
            // _flpButtons
            // 
            resources.ApplyResources(this._flpButtons, "_flpButtons");
            this._flpButtons.Controls.Add(this._bAddNewInput);
            this._flpButtons.Controls.Add(this._bRemoveInput);
            this._flpButtons.Name = "_flpButtons";
            // 
            // _bAddNewInput
            // 
            resources.ApplyResources(this._bAddNewInput, "_bAddNewInput");
            this._bAddNewInput.Name = "_bAddNewInput";
            this._bAddNewInput.UseVisualStyleBackColor = true;
            this._bAddNewInput.Click += new System.EventHandler(this._bAddNewInput_Click);
            // 
            // _bRemoveInput
            // 
            resources.ApplyResources(this._bRemoveInput, "_bRemoveInput");
            this._bRemoveInput.Name = "_bRemoveInput";
            this._bRemoveInput.UseVisualStyleBackColor = true;
            this._bRemoveInput.Click += new System.EventHandler(this._bRemoveInput_Click);
            // 
            // _ttvInputs
            // 
            this._ttvInputs.AllowColumnReorder = false;
            this._ttvInputs.AutoRestoreSelection = false;
            resources.ApplyResources(this._ttvInputs, "_ttvInputs");
            this._ttvInputs.BackColor = System.Drawing.SystemColors.Window;
            this._ttvInputs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvInputs.DoNotShrinkColumnsAutomatically = false;
            this._ttvInputs.ForceFocusOnClick = false;
            this._ttvInputs.GridLines = false;
            this._ttvInputs.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvInputs.ImmediateEdit = true;
            this._ttvInputs.Indent = 20;
            this._ttvInputs.KeepColumnWidthsAdjusted = true;
            this._ttvInputs.Model = null;
            this._ttvInputs.MultiSelect = true;
            this._ttvInputs.Name = "_ttvInputs";
            this._ttvInputs.NoSearchStrings = false;
            this._ttvInputs.OnlyWhenFocused = false;
            this._ttvInputs.OpenEditOnDblClk = true;
            this._ttvInputs.ReadOnly = false;
            this._ttvInputs.Scrollable = true;
            this._ttvInputs.ShowLines = false;
            this._ttvInputs.ShowPlusMinus = false;
            this._ttvInputs.ShowRootLines = false;
            this._ttvInputs.ToggleOnDblClk = false;
            this._ttvInputs.MouseUp += new System.Windows.Forms.MouseEventHandler(this._ttvInputs_MouseUp);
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
            // AssignmentListControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tlpMain);
            this.Name = "AssignmentListControl";
            this._tlpMain.ResumeLayout(false);
            this._tlpMain.PerformLayout();
            this._flpButtons.ResumeLayout(false);
            this._flpButtons.PerformLayout();
            this._contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _tlpMain;
        private System.Windows.Forms.FlowLayoutPanel _flpButtons;
        private System.Windows.Forms.Button _bAddNewInput;
        private System.Windows.Forms.Button _bRemoveInput;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvInputs;
        private System.Windows.Forms.ContextMenuStrip _contextMenu;
        private System.Windows.Forms.ToolStripMenuItem _tsmiCopy;
        private System.Windows.Forms.ToolStripMenuItem _tsmiCut;
        private System.Windows.Forms.ToolStripMenuItem _tsmiPaste;
        private System.Windows.Forms.ToolStripMenuItem _tsmiDelete;
    }
}
