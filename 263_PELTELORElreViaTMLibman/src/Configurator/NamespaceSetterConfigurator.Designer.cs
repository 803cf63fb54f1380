namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	using System.ComponentModel;
	using System.Windows.Forms;
	using PELTELOR.ElreVia.TMLibman.Controls;

	partial class NamespaceSetterConfigurator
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

		#endregion // IDisposable Support

		private void InitializeComponent()
		{
			this._lblNamespace = new System.Windows.Forms.Label();
			this._tbNamespace = new System.Windows.Forms.TextBox();
			this._libraryManagerControl = new PELTELOR.ElreVia.TMLibman.Configurator.LibraryManagerControl();
			this._libraryControl = new PELTELOR.ElreVia.TMLibman.Controls.LibraryControl();
			this.SuspendLayout();
			//
			//_lblNamespace
			//
			this._lblNamespace.AutoSize = true;
			this._lblNamespace.Location = new System.Drawing.Point(3, 136);
			this._lblNamespace.Name = "_lblNamespace";
			this._lblNamespace.Size = new System.Drawing.Size(64, 13);
			this._lblNamespace.TabIndex = 2;
			this._lblNamespace.Text = "Namespace";
			//
			//_tbNamespace
			//
			this._tbNamespace.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._tbNamespace.Location = new System.Drawing.Point(128, 133);
			this._tbNamespace.Name = "_tbNamespace";
			this._tbNamespace.Size = new System.Drawing.Size(213, 20);
			this._tbNamespace.TabIndex = 3;
			//
			//_libraryManagerControl
			//
			this._libraryManagerControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryManagerControl.AutoSize = true;
			this._libraryManagerControl.Location = new System.Drawing.Point(3, 98);
			this._libraryManagerControl.Name = "_libraryManagerControl";
			this._libraryManagerControl.Size = new System.Drawing.Size(338, 29);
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
			this._libraryControl.Size = new System.Drawing.Size(338, 92);
			this._libraryControl.TabIndex = 0;
			//
			//NamespaceSetterConfigurator
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._libraryManagerControl);
			this.Controls.Add(this._libraryControl);
			this.Controls.Add(this._tbNamespace);
			this.Controls.Add(this._lblNamespace);
			this.Name = "NamespaceSetterConfigurator";
			this.Size = new System.Drawing.Size(367, 177);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private Label _lblNamespace;
		private TextBox _tbNamespace;
		private LibraryManagerControl _libraryManagerControl;
		private LibraryControl _libraryControl;
	}
}
