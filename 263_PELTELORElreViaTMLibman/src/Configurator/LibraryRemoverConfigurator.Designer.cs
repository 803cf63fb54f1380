namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	using System.ComponentModel;
	using PELTELOR.ElreVia.TMLibman.Controls;

	partial class LibraryRemoverConfigurator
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
			this._libraryControl = new PELTELOR.ElreVia.TMLibman.Controls.LibraryControl();
			this._libraryManagerControl = new PELTELOR.ElreVia.TMLibman.Configurator.LibraryManagerControl();
			this.SuspendLayout();
			//
			//_libraryControl
			//
			this._libraryControl.AllowPlaceholders = true;
			this._libraryControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryControl.AutoSize = true;
			this._libraryControl.Location = new System.Drawing.Point(3, 0);
			this._libraryControl.Name = "_libraryControl";
			this._libraryControl.Size = new System.Drawing.Size(331, 92);
			this._libraryControl.TabIndex = 0;
			//
			//_libraryManagerControl
			//
			this._libraryManagerControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryManagerControl.AutoSize = true;
			this._libraryManagerControl.Location = new System.Drawing.Point(3, 98);
			this._libraryManagerControl.Name = "_libraryManagerControl";
			this._libraryManagerControl.Size = new System.Drawing.Size(331, 29);
			this._libraryManagerControl.TabIndex = 1;
			//
			//LibraryRemoverConfigurator
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._libraryManagerControl);
			this.Controls.Add(this._libraryControl);
			this.Name = "LibraryRemoverConfigurator";
			this.Size = new System.Drawing.Size(361, 144);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private TMLibman.Controls.LibraryControl _libraryControl;
		private LibraryManagerControl _libraryManagerControl;
	}
}
