namespace PELTELOR.ElreVia.TMLibman.Configurator
{
    using System.ComponentModel;
    using PELTELOR.ElreVia.TMLibman.Controls;

	partial class UsedCheckerConfigurator
    {
        private System.ComponentModel.IContainer components;

        #region IDisposable Support

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion //IDisposable Support

        private void InitializeComponent()
        {
			this._cbCheckUsed = new System.Windows.Forms.CheckBox();
			this._libraryManagerControl = new PELTELOR.ElreVia.TMLibman.Configurator.LibraryManagerControl();
			this._libraryControl = new PELTELOR.ElreVia.TMLibman.Controls.LibraryControl();
			this.SuspendLayout();
			//
			//_cbCheckUsed
			//
			this._cbCheckUsed.AutoSize = true;
			this._cbCheckUsed.Location = new System.Drawing.Point(3, 133);
			this._cbCheckUsed.Name = "_cbCheckUsed";
			this._cbCheckUsed.Size = new System.Drawing.Size(179, 17);
			this._cbCheckUsed.TabIndex = 2;
			this._cbCheckUsed.Text = "Check, if used in library manager";
			this._cbCheckUsed.UseVisualStyleBackColor = true;
			//
			//_libraryManagerControl
			//
			this._libraryManagerControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryManagerControl.AutoSize = true;
			this._libraryManagerControl.Location = new System.Drawing.Point(3, 98);
			this._libraryManagerControl.Name = "_libraryManagerControl";
			this._libraryManagerControl.Size = new System.Drawing.Size(329, 29);
			this._libraryManagerControl.TabIndex = 1;
			//
			//_libraryControl
			//
			this._libraryControl.AllowPlaceholders = true;
			this._libraryControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryControl.AutoSize = true;
			this._libraryControl.Location = new System.Drawing.Point(3, 0);
			this._libraryControl.Name = "_libraryControl";
			this._libraryControl.Size = new System.Drawing.Size(329, 92);
			this._libraryControl.TabIndex = 0;
			//
			//UsedCheckerConfigurator
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._libraryManagerControl);
			this.Controls.Add(this._libraryControl);
			this.Controls.Add(this._cbCheckUsed);
			this.Name = "UsedCheckerConfigurator";
			this.Size = new System.Drawing.Size(364, 161);
			this.ResumeLayout(false);
			this.PerformLayout();
        }

		private System.Windows.Forms.CheckBox _cbCheckUsed;
		private LibraryManagerControl _libraryManagerControl;
		private LibraryControl _libraryControl;
	}
}
