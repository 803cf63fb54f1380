namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	partial class HideReferenceRunnerConfigurator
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
		void InitializeComponent()
		{
			this._cbHide = new System.Windows.Forms.CheckBox();
			this._libraryManagerControl = new PELTELOR.ElreVia.TMLibman.Configurator.LibraryManagerControl();
			this._libraryControl = new PELTELOR.ElreVia.TMLibman.Controls.LibraryControl();
			this.SuspendLayout();
			//
			//_cbHide
			//
			this._cbHide.AutoSize = true;
			this._cbHide.Location = new System.Drawing.Point(3, 133);
			this._cbHide.Name = "_cbHide";
			this._cbHide.Size = new System.Drawing.Size(227, 17);
			this._cbHide.TabIndex = 300;
			this._cbHide.Text = "Hide this reference in the dependency tree";
			this._cbHide.UseVisualStyleBackColor = true;
			//
			//_libraryManagerControl
			//
			this._libraryManagerControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryManagerControl.AutoSize = true;
			this._libraryManagerControl.Location = new System.Drawing.Point(3, 98);
			this._libraryManagerControl.Name = "_libraryManagerControl";
			this._libraryManagerControl.Size = new System.Drawing.Size(333, 29);
			this._libraryManagerControl.TabIndex = 200;
			//
			//_libraryControl
			//
			this._libraryControl.AllowPlaceholders = true;
			this._libraryControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryControl.AutoSize = true;
			this._libraryControl.Location = new System.Drawing.Point(3, 0);
			this._libraryControl.Name = "_libraryControl";
			this._libraryControl.Size = new System.Drawing.Size(333, 92);
			this._libraryControl.TabIndex = 100;
			//
			//HideReferenceRunnerConfigurator
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;			
			this.Controls.Add(this._libraryManagerControl);
			this.Controls.Add(this._libraryControl);
			this.Controls.Add(this._cbHide);
			this.Name = "HideReferenceRunnerConfigurator";
			this.Size = new System.Drawing.Size(367, 190);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		private System.Windows.Forms.CheckBox _cbHide;
		private LibraryManagerControl _libraryManagerControl;
		private Controls.LibraryControl _libraryControl;
	}
}
