namespace PELTELOR.ElreVia.IEC61850Editor.IEC60870_Stack.Forms
{
    partial class frmOptions
    {
        private System.ComponentModel.IContainer components = null;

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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmOptions));
            this.chbxfrmOptions_DebugSelectAllDO = new System.Windows.Forms.CheckBox();
            this.chbxfrmOptions_DebugSelectAllDA = new System.Windows.Forms.CheckBox();
            this.gpfrmOptions_Debug = new System.Windows.Forms.GroupBox();
            this.chbxfrmOptions_LShowFC = new System.Windows.Forms.CheckBox();
            this.chbxfrmOptions_ShowTypeAttribute = new System.Windows.Forms.CheckBox();
            this.chbxfrmOptions_ShowDescriptionDO = new System.Windows.Forms.CheckBox();
            this.chbxfrmOptions_ShowTrgOptAttribute = new System.Windows.Forms.CheckBox();
            this.ttTooltip = new System.Windows.Forms.ToolTip(this.components);
            this.chbxfrmOptions_PermanentEnableReports = new System.Windows.Forms.CheckBox();
            this.btnKonfigurationOk = new System.Windows.Forms.Button();
            this.chbxfrmOptions_SCLPrivate = new System.Windows.Forms.CheckBox();
            this.gpfrmOptions_Debug.SuspendLayout();
            this.SuspendLayout();
            // 
            // chbxfrmOptions_DebugSelectAllDO
            // 
            resources.ApplyResources(this.chbxfrmOptions_DebugSelectAllDO, "chbxfrmOptions_DebugSelectAllDO");
            this.chbxfrmOptions_DebugSelectAllDO.Name = "chbxfrmOptions_DebugSelectAllDO";
            this.chbxfrmOptions_DebugSelectAllDO.UseVisualStyleBackColor = true;
            // 
            // chbxfrmOptions_DebugSelectAllDA
            // 
            resources.ApplyResources(this.chbxfrmOptions_DebugSelectAllDA, "chbxfrmOptions_DebugSelectAllDA");
            this.chbxfrmOptions_DebugSelectAllDA.Name = "chbxfrmOptions_DebugSelectAllDA";
            this.chbxfrmOptions_DebugSelectAllDA.UseVisualStyleBackColor = true;
            // 
            // gpfrmOptions_Debug
            // 
            resources.ApplyResources(this.gpfrmOptions_Debug, "gpfrmOptions_Debug");
            this.gpfrmOptions_Debug.Controls.Add(this.chbxfrmOptions_DebugSelectAllDA);
            this.gpfrmOptions_Debug.Controls.Add(this.chbxfrmOptions_DebugSelectAllDO);
            this.gpfrmOptions_Debug.Name = "gpfrmOptions_Debug";
            this.gpfrmOptions_Debug.TabStop = false;
            // 
            // chbxfrmOptions_LShowFC
            // 
            resources.ApplyResources(this.chbxfrmOptions_LShowFC, "chbxfrmOptions_LShowFC");
            this.chbxfrmOptions_LShowFC.Checked = true;
            this.chbxfrmOptions_LShowFC.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxfrmOptions_LShowFC.Name = "chbxfrmOptions_LShowFC";
            this.chbxfrmOptions_LShowFC.UseVisualStyleBackColor = true;
            this.chbxfrmOptions_LShowFC.CheckedChanged += new System.EventHandler(this.chbxLShowFC_CheckedChanged);
            // 
            // chbxfrmOptions_ShowTypeAttribute
            // 
            resources.ApplyResources(this.chbxfrmOptions_ShowTypeAttribute, "chbxfrmOptions_ShowTypeAttribute");
            this.chbxfrmOptions_ShowTypeAttribute.Checked = true;
            this.chbxfrmOptions_ShowTypeAttribute.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxfrmOptions_ShowTypeAttribute.Name = "chbxfrmOptions_ShowTypeAttribute";
            this.chbxfrmOptions_ShowTypeAttribute.UseVisualStyleBackColor = true;
            this.chbxfrmOptions_ShowTypeAttribute.CheckedChanged += new System.EventHandler(this.chbxShowTypeAttribute_CheckedChanged);
            // 
            // chbxfrmOptions_ShowDescriptionDO
            // 
            resources.ApplyResources(this.chbxfrmOptions_ShowDescriptionDO, "chbxfrmOptions_ShowDescriptionDO");
            this.chbxfrmOptions_ShowDescriptionDO.Checked = true;
            this.chbxfrmOptions_ShowDescriptionDO.CheckState = System.Windows.Forms.CheckState.Checked;
            this.chbxfrmOptions_ShowDescriptionDO.Name = "chbxfrmOptions_ShowDescriptionDO";
            this.chbxfrmOptions_ShowDescriptionDO.UseVisualStyleBackColor = true;
            this.chbxfrmOptions_ShowDescriptionDO.CheckedChanged += new System.EventHandler(this.chbxShowDescriptionDO_CheckedChanged);
            // 
            // chbxfrmOptions_ShowTrgOptAttribute
            // 
            resources.ApplyResources(this.chbxfrmOptions_ShowTrgOptAttribute, "chbxfrmOptions_ShowTrgOptAttribute");
            this.chbxfrmOptions_ShowTrgOptAttribute.Name = "chbxfrmOptions_ShowTrgOptAttribute";
            this.chbxfrmOptions_ShowTrgOptAttribute.UseVisualStyleBackColor = true;
            this.chbxfrmOptions_ShowTrgOptAttribute.CheckedChanged += new System.EventHandler(this.chbxShowTrgOptAttribute_CheckedChanged);
            // 
            // ttTooltip
            // 
            this.ttTooltip.AutoPopDelay = 5000;
            this.ttTooltip.InitialDelay = 5;
            this.ttTooltip.ReshowDelay = 10;
            // 
            // chbxfrmOptions_PermanentEnableReports
            // 
            resources.ApplyResources(this.chbxfrmOptions_PermanentEnableReports, "chbxfrmOptions_PermanentEnableReports");
            this.chbxfrmOptions_PermanentEnableReports.Name = "chbxfrmOptions_PermanentEnableReports";
            this.chbxfrmOptions_PermanentEnableReports.UseVisualStyleBackColor = true;
            // 
            // btnKonfigurationOk
            // 
            resources.ApplyResources(this.btnKonfigurationOk, "btnKonfigurationOk");
            this.btnKonfigurationOk.Name = "btnKonfigurationOk";
            this.btnKonfigurationOk.UseVisualStyleBackColor = true;
            this.btnKonfigurationOk.Click += new System.EventHandler(this.btnKonfigurationOk_Click);
            // 
            // chbxfrmOptions_SCLPrivate
            // 
            resources.ApplyResources(this.chbxfrmOptions_SCLPrivate, "chbxfrmOptions_SCLPrivate");
            this.chbxfrmOptions_SCLPrivate.Name = "chbxfrmOptions_SCLPrivate";
            this.chbxfrmOptions_SCLPrivate.UseVisualStyleBackColor = true;
            // 
            // frmOptions
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.chbxfrmOptions_SCLPrivate);
            this.Controls.Add(this.btnKonfigurationOk);
            this.Controls.Add(this.chbxfrmOptions_PermanentEnableReports);
            this.Controls.Add(this.chbxfrmOptions_ShowTrgOptAttribute);
            this.Controls.Add(this.chbxfrmOptions_ShowDescriptionDO);
            this.Controls.Add(this.chbxfrmOptions_ShowTypeAttribute);
            this.Controls.Add(this.chbxfrmOptions_LShowFC);
            this.Controls.Add(this.gpfrmOptions_Debug);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.TopMost = true;
            this.Load += new System.EventHandler(this.frmOptions_Load);
            this.gpfrmOptions_Debug.ResumeLayout(false);
            this.gpfrmOptions_Debug.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        public System.Windows.Forms.CheckBox chbxfrmOptions_DebugSelectAllDO;
        public System.Windows.Forms.CheckBox chbxfrmOptions_DebugSelectAllDA;
        private System.Windows.Forms.GroupBox gpfrmOptions_Debug;
        public System.Windows.Forms.CheckBox chbxfrmOptions_LShowFC;
        public System.Windows.Forms.CheckBox chbxfrmOptions_ShowTypeAttribute;
        public System.Windows.Forms.CheckBox chbxfrmOptions_ShowDescriptionDO;
        public System.Windows.Forms.CheckBox chbxfrmOptions_ShowTrgOptAttribute;
        private System.Windows.Forms.ToolTip ttTooltip;
        public System.Windows.Forms.CheckBox chbxfrmOptions_PermanentEnableReports;
        private System.Windows.Forms.Button btnKonfigurationOk;
        public System.Windows.Forms.CheckBox chbxfrmOptions_SCLPrivate;
    }
}
