namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	partial class LibraryInstallerConfigurator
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
			this._lblLibrary = new System.Windows.Forms.Label();
			this._tbLibraryPath = new System.Windows.Forms.TextBox();
			this._btSelect = new System.Windows.Forms.Button();
			this._toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.SuspendLayout();
			//
			//_tbRepositoryName
			//
			this._tbRepositoryName.AllowEmptyInput = true;
			this._tbRepositoryName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._tbRepositoryName.AutoSize = true;
			this._tbRepositoryName.Location = new System.Drawing.Point(3, 30);
			this._tbRepositoryName.Name = "_tbRepositoryName";
			this._tbRepositoryName.Size = new System.Drawing.Size(243, 25);
			this._tbRepositoryName.TabIndex = 3;
			this._tbRepositoryName.ToolTip = "";
			this._toolTip1.SetToolTip(this._tbRepositoryName, "Leave Empty to install into default library repository.");
			this._tbRepositoryName.Load += new System.EventHandler(_tbRepositoryName_Load);
			//
			//_lblLibrary
			//
			this._lblLibrary.AutoSize = true;
			this._lblLibrary.Location = new System.Drawing.Point(6, 5);
			this._lblLibrary.Name = "_lblLibrary";
			this._lblLibrary.Size = new System.Drawing.Size(95, 13);
			this._lblLibrary.TabIndex = 0;
			this._lblLibrary.Text = "Library file to install";
			//
			//_tbLibraryPath
			//
			this._tbLibraryPath.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._tbLibraryPath.Location = new System.Drawing.Point(128, 2);
			this._tbLibraryPath.Name = "_tbLibraryPath";
			this._tbLibraryPath.Size = new System.Drawing.Size(90, 20);
			this._tbLibraryPath.TabIndex = 1;
			//
			//_btSelect
			//
			this._btSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._btSelect.AutoSize = true;
			this._btSelect.Location = new System.Drawing.Point(223, 1);
			this._btSelect.Name = "_btSelect";
			this._btSelect.Size = new System.Drawing.Size(26, 23);
			this._btSelect.TabIndex = 2;
			this._btSelect.Text = "...";
			this._btSelect.UseVisualStyleBackColor = true;
            this._btSelect.Click += new System.EventHandler(this.btSelect_Click);
			//
			//LibraryInstallerConfigurator
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._btSelect);
			this.Controls.Add(this._tbLibraryPath);
			this.Controls.Add(this._lblLibrary);
			this.Controls.Add(this._tbRepositoryName);
			this.Name = "LibraryInstallerConfigurator";
			this.Size = new System.Drawing.Size(275, 65);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.Label _lblLibrary;
		private System.Windows.Forms.TextBox _tbLibraryPath;
		private System.Windows.Forms.Button _btSelect;
		private PELTELOR.ElreVia.TMLibman.Controls.RepositoryControl _tbRepositoryName;
		private System.Windows.Forms.ToolTip _toolTip1;
	}
}
