namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	partial class InstalledCheckerConfigurator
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
			this._tbRepositoryName = new PELTELOR.ElreVia.TMLibman.Controls.RepositoryControl();
			this._cbCheckInstalled = new System.Windows.Forms.CheckBox();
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
			this._tbRepositoryName.Size = new System.Drawing.Size(313, 28);
			this._tbRepositoryName.TabIndex = 2;
			this._tbRepositoryName.ToolTip = "";
			this._toolTip1.SetToolTip(this._tbRepositoryName, "Leave empty to check in all repositories.");
			//
			//_cbCheckInstalled
			//
			this._cbCheckInstalled.AutoSize = true;
			this._cbCheckInstalled.Location = new System.Drawing.Point(3, 132);
			this._cbCheckInstalled.Name = "_cbCheckInstalled";
			this._cbCheckInstalled.Size = new System.Drawing.Size(109, 17);
			this._cbCheckInstalled.TabIndex = 3;
			this._cbCheckInstalled.Text = "Check, if installed";
			this._toolTip1.SetToolTip(this._cbCheckInstalled, "If checked, the library must be installed to pass the test.\r\nIf unchecked, the test" +
					" will fail if the library is installed.");
			this._cbCheckInstalled.UseVisualStyleBackColor = true;
			//
			//_libraryControl
			//
			this._libraryControl.AllowPlaceholders = false;
			this._libraryControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryControl.AutoSize = true;
			this._libraryControl.Location = new System.Drawing.Point(3, 0);
			this._libraryControl.Name = "_libraryControl";
			this._libraryControl.Size = new System.Drawing.Size(313, 92);
			this._libraryControl.TabIndex = 0;
			//
			//InstalledCheckerConfigurator
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;		
			this.Controls.Add(this._libraryControl);
			this.Controls.Add(this._tbRepositoryName);
			this.Controls.Add(this._cbCheckInstalled);
			this.Name = "InstalledCheckerConfigurator";
			this.Size = new System.Drawing.Size(342, 171);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.CheckBox			_cbCheckInstalled;
		private PELTELOR.ElreVia.TMLibman.Controls.RepositoryControl _tbRepositoryName;
		private PELTELOR.ElreVia.TMLibman.Controls.LibraryControl _libraryControl;
		private System.Windows.Forms.ToolTip _toolTip1;
	}
}
