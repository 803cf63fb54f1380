namespace PELTELOR.ElreVia.Redundancy
{
    partial class RedundancyEditor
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedundancyEditor));
            this._tabControl = new System.Windows.Forms.TabControl();
            this._pnlVerticalTabControl = new System.Windows.Forms.Panel();
            this.SuspendLayout();
            // 
            // _tabControl
            // 
            this._tabControl.AllowDrop = true;
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _pnlVerticalTabControl
            // 
            resources.ApplyResources(this._pnlVerticalTabControl, "_pnlVerticalTabControl");
            this._pnlVerticalTabControl.BackColor = System.Drawing.Color.White;
            this._pnlVerticalTabControl.Name = "_pnlVerticalTabControl";
            // 
            // RedundancyEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this._pnlVerticalTabControl);
            this.Name = "RedundancyEditor";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TabControl _tabControl;
        private System.Windows.Forms.Panel _pnlVerticalTabControl;
    }
}
