namespace PelreLin.FwPkg.Update
{
    partial class OptionControl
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.DefaultDirectory = new System.Windows.Forms.Label();
            this.TBDefaultDirectory = new System.Windows.Forms.TextBox();
            this.BtnBrowseDirectory = new System.Windows.Forms.Button();
            this.BtnBrowseExtensionDirectory = new System.Windows.Forms.Button();
            this.TBExtensionDefaultDirectory = new System.Windows.Forms.TextBox();
            this.ExtensionDefaultDirectory = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // DefaultDirectory
            // 
            this.DefaultDirectory.AutoSize = true;
            this.DefaultDirectory.Location = new System.Drawing.Point(1, 3);
            this.DefaultDirectory.Name = "DefaultDirectory";
            this.DefaultDirectory.Size = new System.Drawing.Size(218, 13);
            this.DefaultDirectory.TabIndex = 3;
            this.DefaultDirectory.Text = "Online Download Firmware Default Directory:";
            // 
            // TBDefaultDirectory
            // 
            this.TBDefaultDirectory.Location = new System.Drawing.Point(16, 21);
            this.TBDefaultDirectory.Name = "TBDefaultDirectory";
            this.TBDefaultDirectory.ReadOnly = true;
            this.TBDefaultDirectory.Size = new System.Drawing.Size(400, 20);
            this.TBDefaultDirectory.TabIndex = 4;
            // 
            // BtnBrowseDirectory
            // 
            this.BtnBrowseDirectory.Location = new System.Drawing.Point(420, 19);
            this.BtnBrowseDirectory.Name = "BtnBrowseDirectory";
            this.BtnBrowseDirectory.Size = new System.Drawing.Size(31, 23);
            this.BtnBrowseDirectory.TabIndex = 5;
            this.BtnBrowseDirectory.Text = "...";
            this.BtnBrowseDirectory.UseVisualStyleBackColor = true;
            this.BtnBrowseDirectory.Click += new System.EventHandler(this.BtnBrowseDirectory_Click);
            // 
            // BtnBrowseExtensionDirectory
            // 
            this.BtnBrowseExtensionDirectory.Location = new System.Drawing.Point(420, 69);
            this.BtnBrowseExtensionDirectory.Name = "BtnBrowseExtensionDirectory";
            this.BtnBrowseExtensionDirectory.Size = new System.Drawing.Size(31, 23);
            this.BtnBrowseExtensionDirectory.TabIndex = 8;
            this.BtnBrowseExtensionDirectory.Text = "...";
            this.BtnBrowseExtensionDirectory.UseVisualStyleBackColor = true;
            this.BtnBrowseExtensionDirectory.Click += new System.EventHandler(this.BtnBrowseExtensionDirectory_Click);
            // 
            // TBExtensionDefaultDirectory
            // 
            this.TBExtensionDefaultDirectory.Location = new System.Drawing.Point(16, 71);
            this.TBExtensionDefaultDirectory.Name = "TBExtensionDefaultDirectory";
            this.TBExtensionDefaultDirectory.ReadOnly = true;
            this.TBExtensionDefaultDirectory.Size = new System.Drawing.Size(400, 20);
            this.TBExtensionDefaultDirectory.TabIndex = 7;
            // 
            // ExtensionDefaultDirectory
            // 
            this.ExtensionDefaultDirectory.AutoSize = true;
            this.ExtensionDefaultDirectory.Location = new System.Drawing.Point(1, 53);
            this.ExtensionDefaultDirectory.Name = "ExtensionDefaultDirectory";
            this.ExtensionDefaultDirectory.Size = new System.Drawing.Size(222, 13);
            this.ExtensionDefaultDirectory.TabIndex = 6;
            this.ExtensionDefaultDirectory.Text = "Online Download Extension Default Directory:";
            // 
            // OptionControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.BtnBrowseExtensionDirectory);
            this.Controls.Add(this.TBExtensionDefaultDirectory);
            this.Controls.Add(this.ExtensionDefaultDirectory);
            this.Controls.Add(this.BtnBrowseDirectory);
            this.Controls.Add(this.TBDefaultDirectory);
            this.Controls.Add(this.DefaultDirectory);
            this.Name = "OptionControl";
            this.Size = new System.Drawing.Size(535, 280);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label DefaultDirectory;
        private System.Windows.Forms.TextBox TBDefaultDirectory;
        private System.Windows.Forms.Button BtnBrowseDirectory;
        private System.Windows.Forms.Button BtnBrowseExtensionDirectory;
        private System.Windows.Forms.TextBox TBExtensionDefaultDirectory;
        private System.Windows.Forms.Label ExtensionDefaultDirectory;
    }
}
