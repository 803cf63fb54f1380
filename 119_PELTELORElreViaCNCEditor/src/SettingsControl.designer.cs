namespace PELTELOR.ElreVia.CNCEditor
{
    partial class SettingsControl
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.TabControl CNCTabs;
        private System.Windows.Forms.TabPage PathPreprocessors;
        private ListBoxTT ActiveFBIs;
        private ListBoxTT AvailableFBs;
        private System.Windows.Forms.Label LabelActive;
        private System.Windows.Forms.Label LabelAvailable;
        private System.Windows.Forms.Button Parameters;
        private System.Windows.Forms.Button MoveDown;
        private System.Windows.Forms.Button MoveUp;
        private System.Windows.Forms.Button RemoveFB;
        private System.Windows.Forms.Button AddFB;
        private System.Windows.Forms.TabPage Preinterpolation;
        private System.Windows.Forms.NumericUpDown m_nuCycleTime;
        private System.Windows.Forms.Label m_lbCycleTime;
        private System.Windows.Forms.ToolTip m_tt;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.Button m_btColDown;
        private System.Windows.Forms.Button m_btColUp;
        private System.Windows.Forms.CheckedListBox m_clbcols;
        private System.Windows.Forms.Label m_lbTableColumns;
        private System.Windows.Forms.NumericUpDown m_nuJerkMax;
        private System.Windows.Forms.Label m_lbJerkMax;
        private System.Windows.Forms.ComboBox m_cbVelMode;
        private System.Windows.Forms.Label m_lbVelMode;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                ActiveFBIs.Dispose();
                AvailableFBs.Dispose();
                if (components != null)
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsControl));
            this.CNCTabs = new System.Windows.Forms.TabControl();
            this.PathPreprocessors = new System.Windows.Forms.TabPage();
            this.LabelActive = new System.Windows.Forms.Label();
            this.LabelAvailable = new System.Windows.Forms.Label();
            this.Parameters = new System.Windows.Forms.Button();
            this.MoveDown = new System.Windows.Forms.Button();
            this.MoveUp = new System.Windows.Forms.Button();
            this.RemoveFB = new System.Windows.Forms.Button();
            this.AddFB = new System.Windows.Forms.Button();
            this.Preinterpolation = new System.Windows.Forms.TabPage();
            this.m_nuJerkMax = new System.Windows.Forms.NumericUpDown();
            this.m_lbJerkMax = new System.Windows.Forms.Label();
            this.m_cbVelMode = new System.Windows.Forms.ComboBox();
            this.m_lbVelMode = new System.Windows.Forms.Label();
            this.m_nuCycleTime = new System.Windows.Forms.NumericUpDown();
            this.m_lbCycleTime = new System.Windows.Forms.Label();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.m_clbcols = new System.Windows.Forms.CheckedListBox();
            this.m_lbTableColumns = new System.Windows.Forms.Label();
            this.m_btColDown = new System.Windows.Forms.Button();
            this.m_btColUp = new System.Windows.Forms.Button();
            this.m_tt = new System.Windows.Forms.ToolTip(this.components);
            this.ActiveFBIs = new PELTELOR.ElreVia.CNCEditor.ListBoxTT();
            this.AvailableFBs = new PELTELOR.ElreVia.CNCEditor.ListBoxTT();
            this.CNCTabs.SuspendLayout();
            this.PathPreprocessors.SuspendLayout();
            this.Preinterpolation.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nuJerkMax)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nuCycleTime)).BeginInit();
            this.tabPage1.SuspendLayout();
            this.SuspendLayout();
            // 
            // CNCTabs
            // 
            this.CNCTabs.Controls.Add(this.PathPreprocessors);
            this.CNCTabs.Controls.Add(this.Preinterpolation);
            this.CNCTabs.Controls.Add(this.tabPage1);
            resources.ApplyResources(this.CNCTabs, "CNCTabs");
            this.CNCTabs.Name = "CNCTabs";
            this.CNCTabs.SelectedIndex = 0;
            this.CNCTabs.SelectedIndexChanged += new System.EventHandler(this.CNCTabs_SelectedIndexChanged);
            // 
            // PathPreprocessors
            // 
            this.PathPreprocessors.Controls.Add(this.ActiveFBIs);
            this.PathPreprocessors.Controls.Add(this.AvailableFBs);
            this.PathPreprocessors.Controls.Add(this.LabelActive);
            this.PathPreprocessors.Controls.Add(this.LabelAvailable);
            this.PathPreprocessors.Controls.Add(this.Parameters);
            this.PathPreprocessors.Controls.Add(this.MoveDown);
            this.PathPreprocessors.Controls.Add(this.MoveUp);
            this.PathPreprocessors.Controls.Add(this.RemoveFB);
            this.PathPreprocessors.Controls.Add(this.AddFB);
            resources.ApplyResources(this.PathPreprocessors, "PathPreprocessors");
            this.PathPreprocessors.Name = "PathPreprocessors";
            this.PathPreprocessors.UseVisualStyleBackColor = true;
            // 
            // ActiveFBIs
            // 
            resources.ApplyResources(this.ActiveFBIs, "ActiveFBIs");
            this.ActiveFBIs.FormattingEnabled = true;
            this.ActiveFBIs.Name = "ActiveFBIs";
            this.ActiveFBIs.SelectedIndexChanged += new System.EventHandler(this.ActiveFBIs_OnSelectedItemChanged);
            this.ActiveFBIs.DoubleClick += new System.EventHandler(this.ActiveFBIs_OnDoubleClick);
            // 
            // AvailableFBs
            // 
            resources.ApplyResources(this.AvailableFBs, "AvailableFBs");
            this.AvailableFBs.FormattingEnabled = true;
            this.AvailableFBs.Name = "AvailableFBs";
            this.AvailableFBs.SelectedIndexChanged += new System.EventHandler(this.AvailableFBs_OnSelectedIndexChanged);
            this.AvailableFBs.DoubleClick += new System.EventHandler(this.AvailableFBs_OnDoubleClick);
            // 
            // LabelActive
            // 
            resources.ApplyResources(this.LabelActive, "LabelActive");
            this.LabelActive.Name = "LabelActive";
            // 
            // LabelAvailable
            // 
            resources.ApplyResources(this.LabelAvailable, "LabelAvailable");
            this.LabelAvailable.Name = "LabelAvailable";
            // 
            // Parameters
            // 
            resources.ApplyResources(this.Parameters, "Parameters");
            this.Parameters.Name = "Parameters";
            this.m_tt.SetToolTip(this.Parameters, resources.GetString("Parameters.ToolTip"));
            this.Parameters.UseVisualStyleBackColor = true;
            this.Parameters.Click += new System.EventHandler(this.Parameters_OnClick);
            // 
            // MoveDown
            // 
            resources.ApplyResources(this.MoveDown, "MoveDown");
            this.MoveDown.Image = global::PELTELOR.ElreVia.CNCEditor.Properties.Resources.down;
            this.MoveDown.Name = "MoveDown";
            this.m_tt.SetToolTip(this.MoveDown, resources.GetString("MoveDown.ToolTip"));
            this.MoveDown.UseVisualStyleBackColor = true;
            this.MoveDown.Click += new System.EventHandler(this.MoveDown_OnClick);
            // 
            // MoveUp
            // 
            resources.ApplyResources(this.MoveUp, "MoveUp");
            this.MoveUp.Image = global::PELTELOR.ElreVia.CNCEditor.Properties.Resources.up;
            this.MoveUp.Name = "MoveUp";
            this.m_tt.SetToolTip(this.MoveUp, resources.GetString("MoveUp.ToolTip"));
            this.MoveUp.UseVisualStyleBackColor = true;
            this.MoveUp.Click += new System.EventHandler(this.MoveUp_OnClick);
            // 
            // RemoveFB
            // 
            resources.ApplyResources(this.RemoveFB, "RemoveFB");
            this.RemoveFB.Image = global::PELTELOR.ElreVia.CNCEditor.Properties.Resources.x;
            this.RemoveFB.Name = "RemoveFB";
            this.m_tt.SetToolTip(this.RemoveFB, resources.GetString("RemoveFB.ToolTip"));
            this.RemoveFB.UseVisualStyleBackColor = true;
            this.RemoveFB.Click += new System.EventHandler(this.RemoveFB_OnClick);
            // 
            // AddFB
            // 
            resources.ApplyResources(this.AddFB, "AddFB");
            this.AddFB.Image = global::PELTELOR.ElreVia.CNCEditor.Properties.Resources.shiftright;
            this.AddFB.Name = "AddFB";
            this.m_tt.SetToolTip(this.AddFB, resources.GetString("AddFB.ToolTip"));
            this.AddFB.UseVisualStyleBackColor = true;
            this.AddFB.Click += new System.EventHandler(this.AddFB_OnClick);
            // 
            // Preinterpolation
            // 
            this.Preinterpolation.Controls.Add(this.m_nuJerkMax);
            this.Preinterpolation.Controls.Add(this.m_lbJerkMax);
            this.Preinterpolation.Controls.Add(this.m_cbVelMode);
            this.Preinterpolation.Controls.Add(this.m_lbVelMode);
            this.Preinterpolation.Controls.Add(this.m_nuCycleTime);
            this.Preinterpolation.Controls.Add(this.m_lbCycleTime);
            resources.ApplyResources(this.Preinterpolation, "Preinterpolation");
            this.Preinterpolation.Name = "Preinterpolation";
            this.Preinterpolation.UseVisualStyleBackColor = true;
            // 
            // m_nuJerkMax
            // 
            this.m_nuJerkMax.Increment = new decimal(new int[] {
            100,
            0,
            0,
            0});
            resources.ApplyResources(this.m_nuJerkMax, "m_nuJerkMax");
            this.m_nuJerkMax.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.m_nuJerkMax.Name = "m_nuJerkMax";
            this.m_tt.SetToolTip(this.m_nuJerkMax, resources.GetString("m_nuJerkMax.ToolTip"));
            this.m_nuJerkMax.Value = new decimal(new int[] {
            4000,
            0,
            0,
            0});
            this.m_nuJerkMax.ValueChanged += new System.EventHandler(this.m_nuJerkMax_ValueChanged);
            // 
            // m_lbJerkMax
            // 
            resources.ApplyResources(this.m_lbJerkMax, "m_lbJerkMax");
            this.m_lbJerkMax.Name = "m_lbJerkMax";
            this.m_tt.SetToolTip(this.m_lbJerkMax, resources.GetString("m_lbJerkMax.ToolTip"));
            // 
            // m_cbVelMode
            // 
            this.m_cbVelMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cbVelMode.FormattingEnabled = true;
            this.m_cbVelMode.Items.AddRange(new object[] {
            resources.GetString("m_cbVelMode.Items"),
            resources.GetString("m_cbVelMode.Items1"),
            resources.GetString("m_cbVelMode.Items2"),
            resources.GetString("m_cbVelMode.Items3"),
            resources.GetString("m_cbVelMode.Items4")});
            resources.ApplyResources(this.m_cbVelMode, "m_cbVelMode");
            this.m_cbVelMode.Name = "m_cbVelMode";
            this.m_tt.SetToolTip(this.m_cbVelMode, resources.GetString("m_cbVelMode.ToolTip"));
            this.m_cbVelMode.SelectedIndexChanged += new System.EventHandler(this.m_cbVelMode_SelectedIndexChanged);
            // 
            // m_lbVelMode
            // 
            resources.ApplyResources(this.m_lbVelMode, "m_lbVelMode");
            this.m_lbVelMode.Name = "m_lbVelMode";
            this.m_tt.SetToolTip(this.m_lbVelMode, resources.GetString("m_lbVelMode.ToolTip"));
            // 
            // m_nuCycleTime
            // 
            this.m_nuCycleTime.Increment = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            resources.ApplyResources(this.m_nuCycleTime, "m_nuCycleTime");
            this.m_nuCycleTime.Maximum = new decimal(new int[] {
            1000000000,
            0,
            0,
            0});
            this.m_nuCycleTime.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.m_nuCycleTime.Name = "m_nuCycleTime";
            this.m_tt.SetToolTip(this.m_nuCycleTime, resources.GetString("m_nuCycleTime.ToolTip"));
            this.m_nuCycleTime.Value = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this.m_nuCycleTime.ValueChanged += new System.EventHandler(this.m_nuCycleTime_ValueChanged);
            // 
            // m_lbCycleTime
            // 
            resources.ApplyResources(this.m_lbCycleTime, "m_lbCycleTime");
            this.m_lbCycleTime.Name = "m_lbCycleTime";
            this.m_tt.SetToolTip(this.m_lbCycleTime, resources.GetString("m_lbCycleTime.ToolTip"));
            // 
            // tabPage1
            // 
            this.tabPage1.Controls.Add(this.m_clbcols);
            this.tabPage1.Controls.Add(this.m_lbTableColumns);
            this.tabPage1.Controls.Add(this.m_btColDown);
            this.tabPage1.Controls.Add(this.m_btColUp);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // m_clbcols
            // 
            resources.ApplyResources(this.m_clbcols, "m_clbcols");
            this.m_clbcols.CheckOnClick = true;
            this.m_clbcols.FormattingEnabled = true;
            this.m_clbcols.Name = "m_clbcols";
            this.m_clbcols.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.m_clbcols_ItemCheck);
            this.m_clbcols.SelectedIndexChanged += new System.EventHandler(this.m_clbcols_SelectedIndexChanged);
            this.m_clbcols.KeyDown += new System.Windows.Forms.KeyEventHandler(this.m_clbcols_KeyDown);
            // 
            // m_lbTableColumns
            // 
            resources.ApplyResources(this.m_lbTableColumns, "m_lbTableColumns");
            this.m_lbTableColumns.Name = "m_lbTableColumns";
            // 
            // m_btColDown
            // 
            resources.ApplyResources(this.m_btColDown, "m_btColDown");
            this.m_btColDown.Image = global::PELTELOR.ElreVia.CNCEditor.Properties.Resources.down;
            this.m_btColDown.Name = "m_btColDown";
            this.m_tt.SetToolTip(this.m_btColDown, resources.GetString("m_btColDown.ToolTip"));
            this.m_btColDown.UseVisualStyleBackColor = true;
            this.m_btColDown.Click += new System.EventHandler(this.m_btColDown_Click);
            // 
            // m_btColUp
            // 
            resources.ApplyResources(this.m_btColUp, "m_btColUp");
            this.m_btColUp.Image = global::PELTELOR.ElreVia.CNCEditor.Properties.Resources.up;
            this.m_btColUp.Name = "m_btColUp";
            this.m_tt.SetToolTip(this.m_btColUp, resources.GetString("m_btColUp.ToolTip"));
            this.m_btColUp.UseVisualStyleBackColor = true;
            this.m_btColUp.Click += new System.EventHandler(this.m_btColUp_Click);
            // 
            // SettingsControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.CNCTabs);
            resources.ApplyResources(this, "$this");
            this.MinimumSize = new System.Drawing.Size(613, 327);
            this.Name = "SettingsControl";
            this.CNCTabs.ResumeLayout(false);
            this.PathPreprocessors.ResumeLayout(false);
            this.PathPreprocessors.PerformLayout();
            this.Preinterpolation.ResumeLayout(false);
            this.Preinterpolation.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_nuJerkMax)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_nuCycleTime)).EndInit();
            this.tabPage1.ResumeLayout(false);
            this.tabPage1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
    }
}
