namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	partial class IecSymbolPublisherConfigurator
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
			this._cbPublish = new System.Windows.Forms.CheckBox();
			this._libraryManagerControl = new PELTELOR.ElreVia.TMLibman.Configurator.LibraryManagerControl();
			this._libraryControl = new PELTELOR.ElreVia.TMLibman.Controls.LibraryControl();
			this.SuspendLayout();
			//
			//_cbPublish
			//
			this._cbPublish.AutoSize = true;
			this._cbPublish.Location = new System.Drawing.Point(3, 133);
			this._cbPublish.Name = "_cbPublish";
			this._cbPublish.Size = new System.Drawing.Size(133, 17);
			this._cbPublish.TabIndex = 2;
			this._cbPublish.Text = "Publish all IEC symbols";
			this._cbPublish.UseVisualStyleBackColor = true;
			//
			//_libraryManagerControl
			//
			this._libraryManagerControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryManagerControl.AutoSize = true;
			this._libraryManagerControl.Location = new System.Drawing.Point(3, 98);
			this._libraryManagerControl.Name = "_libraryManagerControl";
			this._libraryManagerControl.Size = new System.Drawing.Size(347, 29);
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
			this._libraryControl.Size = new System.Drawing.Size(347, 92);
			this._libraryControl.TabIndex = 0;
			//
			//IecSymbolPublisherConfigurator
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;			
			this.Controls.Add(this._libraryManagerControl);
			this.Controls.Add(this._libraryControl);
			this.Controls.Add(this._cbPublish);
			this.Name = "IecSymbolPublisherConfigurator";
			this.Size = new System.Drawing.Size(384, 174);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		private System.Windows.Forms.CheckBox _cbPublish;
		private LibraryManagerControl _libraryManagerControl;
		private Controls.LibraryControl _libraryControl;
	}
}
