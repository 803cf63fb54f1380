namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	using System.ComponentModel;
	using PELTELOR.ElreVia.TMLibman.Controls;
	using System.Windows.Forms;

	partial class LibraryUninstallerConfigurator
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
			this.components = new System.ComponentModel.Container();
			this._tbRepositoryName = new PELTELOR.ElreVia.TMLibman.Controls.RepositoryControl();
			this._libraryControl = new PELTELOR.ElreVia.TMLibman.Controls.LibraryControl();
			this._toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			//
			//_tbRepositoryName
			//
			this._tbRepositoryName.AllowEmptyInput = true;
			this._tbRepositoryName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._tbRepositoryName.AutoSize = true;
			this._tbRepositoryName.Location = new System.Drawing.Point(3, 98);
			this._tbRepositoryName.Name = "_tbRepositoryName";
			this._tbRepositoryName.Size = new System.Drawing.Size(293, 28);
			this._tbRepositoryName.TabIndex = 1;
			this._tbRepositoryName.ToolTip = "";
			this._toolTip1.SetToolTip(this._tbRepositoryName, "Leave empty to uninstall from the default repository.");
			this._tbRepositoryName.Load += this._tbRepositoryName_Load;
			//
			//_libraryControl
			//
			this._libraryControl.AllowPlaceholders = false;
			this._libraryControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryControl.AutoSize = true;
			this._libraryControl.Location = new System.Drawing.Point(3, 0);
			this._libraryControl.Name = "_libraryControl";
			this._libraryControl.Size = new System.Drawing.Size(293, 92);
			this._libraryControl.TabIndex = 0;
			//
			//LibraryUninstallerConfigurator
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._libraryControl);
			this.Controls.Add(this._tbRepositoryName);
			this.Name = "LibraryUninstallerConfigurator";
			this.Size = new System.Drawing.Size(307, 136);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private RepositoryControl _tbRepositoryName;
		private LibraryControl _libraryControl;
		private ToolTip _toolTip1;
	}
}
