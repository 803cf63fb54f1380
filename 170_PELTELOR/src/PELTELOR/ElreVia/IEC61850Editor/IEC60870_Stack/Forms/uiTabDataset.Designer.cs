namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
    partial class uiTabDataset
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(uiTabDataset));
            this.btnDataset_EntryDown = new System.Windows.Forms.Button();
            this.btnDataset_EntryUp = new System.Windows.Forms.Button();
            this.lblDataSet_Static = new System.Windows.Forms.Label();
            this.lblDataSet_Dynamic = new System.Windows.Forms.Label();
            this.tbxDataset_DynamicCount = new System.Windows.Forms.TextBox();
            this.btnDataset_ToLeft = new System.Windows.Forms.Button();
            this.btnDataset_ToRight = new System.Windows.Forms.Button();
            this.lblDataSet_Name = new System.Windows.Forms.Label();
            this.tbxDataSet_Name = new System.Windows.Forms.TextBox();
            this.btnDataset_Loeschen = new System.Windows.Forms.Button();
            this.btnDataset_Neu = new System.Windows.Forms.Button();
            this.lbxDSDatasets = new System.Windows.Forms.ListBox();
            this.tvDSDataset = new System.Windows.Forms.TreeView();
            this.tvDSKonigTreeView = new System.Windows.Forms.TreeView();
            this.ilTreeNode = new System.Windows.Forms.ImageList(this.components);
            this.ttTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btnDataset_EntryDown
            // 
            resources.ApplyResources(this.btnDataset_EntryDown, "btnDataset_EntryDown");
            this.btnDataset_EntryDown.Name = "btnDataset_EntryDown";
            this.btnDataset_EntryDown.UseVisualStyleBackColor = true;
            this.btnDataset_EntryDown.Click += new System.EventHandler(this.btnDataset_EntryDown_Click);
            // 
            // btnDataset_EntryUp
            // 
            resources.ApplyResources(this.btnDataset_EntryUp, "btnDataset_EntryUp");
            this.btnDataset_EntryUp.Name = "btnDataset_EntryUp";
            this.btnDataset_EntryUp.UseVisualStyleBackColor = true;
            this.btnDataset_EntryUp.Click += new System.EventHandler(this.btnDataset_EntryUp_Click);
            // 
            // lblDataSet_Static
            // 
            resources.ApplyResources(this.lblDataSet_Static, "lblDataSet_Static");
            this.lblDataSet_Static.Name = "lblDataSet_Static";
            // 
            // lblDataSet_Dynamic
            // 
            resources.ApplyResources(this.lblDataSet_Dynamic, "lblDataSet_Dynamic");
            this.lblDataSet_Dynamic.Name = "lblDataSet_Dynamic";
            // 
            // tbxDataset_DynamicCount
            // 
            resources.ApplyResources(this.tbxDataset_DynamicCount, "tbxDataset_DynamicCount");
            this.tbxDataset_DynamicCount.Name = "tbxDataset_DynamicCount";
            this.tbxDataset_DynamicCount.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbxDataset_DynamicCount_KeyDown);
            this.tbxDataset_DynamicCount.Leave += new System.EventHandler(this.tbxDataset_DynamicCount_Leave);
            // 
            // btnDataset_ToLeft
            // 
            resources.ApplyResources(this.btnDataset_ToLeft, "btnDataset_ToLeft");
            this.btnDataset_ToLeft.Name = "btnDataset_ToLeft";
            this.btnDataset_ToLeft.UseVisualStyleBackColor = true;
            this.btnDataset_ToLeft.Click += new System.EventHandler(this.btnDataset_ToLeft_Click);
            // 
            // btnDataset_ToRight
            // 
            resources.ApplyResources(this.btnDataset_ToRight, "btnDataset_ToRight");
            this.btnDataset_ToRight.Name = "btnDataset_ToRight";
            this.btnDataset_ToRight.UseVisualStyleBackColor = true;
            this.btnDataset_ToRight.Click += new System.EventHandler(this.btnDataset_ToRight_Click);
            // 
            // lblDataSet_Name
            // 
            resources.ApplyResources(this.lblDataSet_Name, "lblDataSet_Name");
            this.lblDataSet_Name.Name = "lblDataSet_Name";
            // 
            // tbxDataSet_Name
            // 
            resources.ApplyResources(this.tbxDataSet_Name, "tbxDataSet_Name");
            this.tbxDataSet_Name.Name = "tbxDataSet_Name";
            this.tbxDataSet_Name.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.tbxDataSet_Name_KeyPress);
            this.tbxDataSet_Name.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbxDataSet_Name_KeyUp);
            this.tbxDataSet_Name.Leave += new System.EventHandler(this.tbxDataSet_Name_Leave);
            // 
            // btnDataset_Loeschen
            // 
            resources.ApplyResources(this.btnDataset_Loeschen, "btnDataset_Loeschen");
            this.btnDataset_Loeschen.Name = "btnDataset_Loeschen";
            this.btnDataset_Loeschen.UseVisualStyleBackColor = true;
            this.btnDataset_Loeschen.Click += new System.EventHandler(this.btnDataset_Loeschen_Click);
            // 
            // btnDataset_Neu
            // 
            resources.ApplyResources(this.btnDataset_Neu, "btnDataset_Neu");
            this.btnDataset_Neu.Name = "btnDataset_Neu";
            this.btnDataset_Neu.UseVisualStyleBackColor = true;
            this.btnDataset_Neu.Click += new System.EventHandler(this.btnDataset_Neu_Click);
            // 
            // lbxDSDatasets
            // 
            resources.ApplyResources(this.lbxDSDatasets, "lbxDSDatasets");
            this.lbxDSDatasets.FormattingEnabled = true;
            this.lbxDSDatasets.Name = "lbxDSDatasets";
            this.lbxDSDatasets.SelectedIndexChanged += new System.EventHandler(this.lbxDSDatasets_SelectedIndexChanged);
            // 
            // tvDSDataset
            // 
            this.tvDSDataset.AllowDrop = true;
            resources.ApplyResources(this.tvDSDataset, "tvDSDataset");
            this.tvDSDataset.HideSelection = false;
            this.tvDSDataset.Name = "tvDSDataset";
            this.tvDSDataset.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvDSDataset_AfterSelect);
            this.tvDSDataset.DragDrop += new System.Windows.Forms.DragEventHandler(this.tvDSDataset_DragDrop);
            this.tvDSDataset.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvDSDataset_DragEnter);
            this.tvDSDataset.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tvDSDataset_KeyDown);
            // 
            // tvDSKonigTreeView
            // 
            this.tvDSKonigTreeView.AllowDrop = true;
            resources.ApplyResources(this.tvDSKonigTreeView, "tvDSKonigTreeView");
            this.tvDSKonigTreeView.HideSelection = false;
            this.tvDSKonigTreeView.ImageList = this.ilTreeNode;
            this.tvDSKonigTreeView.Name = "tvDSKonigTreeView";
            this.tvDSKonigTreeView.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.tvDSKonigTreeView_ItemDrag);
            this.tvDSKonigTreeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.tvDSKonigTreeView_AfterSelect);
            this.tvDSKonigTreeView.DragEnter += new System.Windows.Forms.DragEventHandler(this.tvDSKonigTreeView_DragEnter);
            this.tvDSKonigTreeView.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tvDSKonigTreeView_MouseDoubleClick);
            // 
            // ilTreeNode
            // 
            this.ilTreeNode.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTreeNode.ImageStream")));
            this.ilTreeNode.TransparentColor = System.Drawing.Color.White;
            this.ilTreeNode.Images.SetKeyName(0, "Section_Server.bmp");
            this.ilTreeNode.Images.SetKeyName(1, "Section_LD.bmp");
            this.ilTreeNode.Images.SetKeyName(2, "Section_LN.bmp");
            this.ilTreeNode.Images.SetKeyName(3, "Section_DO.bmp");
            this.ilTreeNode.Images.SetKeyName(4, "Section_DA.bmp");
            this.ilTreeNode.Images.SetKeyName(5, "Section_DADO.bmp");
            this.ilTreeNode.Images.SetKeyName(6, "Section_FC.bmp");
            // 
            // ttTooltip
            // 
            this.ttTooltip.AutoPopDelay = 5000;
            this.ttTooltip.InitialDelay = 5;
            this.ttTooltip.ReshowDelay = 10;
            // 
            // uiTabDataset
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.btnDataset_EntryDown);
            this.Controls.Add(this.btnDataset_EntryUp);
            this.Controls.Add(this.lblDataSet_Static);
            this.Controls.Add(this.lblDataSet_Dynamic);
            this.Controls.Add(this.tbxDataset_DynamicCount);
            this.Controls.Add(this.btnDataset_ToLeft);
            this.Controls.Add(this.btnDataset_ToRight);
            this.Controls.Add(this.lblDataSet_Name);
            this.Controls.Add(this.tbxDataSet_Name);
            this.Controls.Add(this.btnDataset_Loeschen);
            this.Controls.Add(this.btnDataset_Neu);
            this.Controls.Add(this.lbxDSDatasets);
            this.Controls.Add(this.tvDSDataset);
            this.Controls.Add(this.tvDSKonigTreeView);
            this.MinimumSize = new System.Drawing.Size(857, 499);
            this.Name = "uiTabDataset";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.Button btnDataset_EntryDown;
        private System.Windows.Forms.Button btnDataset_EntryUp;
        private System.Windows.Forms.Label lblDataSet_Static;
        private System.Windows.Forms.Label lblDataSet_Dynamic;
        internal System.Windows.Forms.TextBox tbxDataset_DynamicCount;
        private System.Windows.Forms.Button btnDataset_ToLeft;
        private System.Windows.Forms.Button btnDataset_ToRight;
        private System.Windows.Forms.Label lblDataSet_Name;
        private System.Windows.Forms.TextBox tbxDataSet_Name;
        private System.Windows.Forms.Button btnDataset_Loeschen;
        private System.Windows.Forms.Button btnDataset_Neu;
        private System.Windows.Forms.ListBox lbxDSDatasets;
        private System.Windows.Forms.TreeView tvDSDataset;
        private System.Windows.Forms.ToolTip ttTooltip;
        public System.Windows.Forms.TreeView tvDSKonigTreeView;
        private System.Windows.Forms.ImageList ilTreeNode;
    }
}
