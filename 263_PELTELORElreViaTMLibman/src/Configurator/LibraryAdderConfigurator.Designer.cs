namespace PELTELOR.ElreVia.TMLibman.Configurator
{
	partial class LibraryAdderConfigurator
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LibraryAdderConfigurator));
			this._tbRepositoryName = new PELTELOR.ElreVia.TMLibman.Controls.RepositoryControl();
			this._forceAdditionCheckBox = new System.Windows.Forms.CheckBox();
			this._libraryManagerControl = new PELTELOR.ElreVia.TMLibman.Configurator.LibraryManagerControl();
			this._libraryControl = new PELTELOR.ElreVia.TMLibman.Controls.LibraryControl();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this._defaultResolutionLabel = new System.Windows.Forms.Label();
			this._defaultResolutionTextBox = new System.Windows.Forms.TextBox();
			this._defaultResolutionSelectorButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			//
			//_tbRepositoryName
			//
			this._tbRepositoryName.AllowEmptyInput = true;
			this._tbRepositoryName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._tbRepositoryName.Location = new System.Drawing.Point(-2, 183);
			this._tbRepositoryName.Name = "_tbRepositoryName";
			this._tbRepositoryName.Size = new System.Drawing.Size(339, 25);
			this._tbRepositoryName.TabIndex = 5;
			this._tbRepositoryName.ToolTip = "";
			this.toolTip1.SetToolTip(this._tbRepositoryName, "Force usage of a specific repository. Leave empty to search the library in all rep" +
					"ositories.");
			//
			//_forceAdditionCheckBox
			//
			this._forceAdditionCheckBox.AutoSize = true;
			this._forceAdditionCheckBox.Location = new System.Drawing.Point(4, 124);
			this._forceAdditionCheckBox.Name = "_forceAdditionCheckBox";
			this._forceAdditionCheckBox.Size = new System.Drawing.Size(196, 17);
			this._forceAdditionCheckBox.TabIndex = 3;
			this._forceAdditionCheckBox.Text = "Force addition of uninstalled libraries";
			this.toolTip1.SetToolTip(this._forceAdditionCheckBox, ((string)(resources.GetObject("_forceAdditionCheckBox.ToolTip"))));
			this._forceAdditionCheckBox.UseVisualStyleBackColor = true;
			//
			//_libraryManagerControl
			//
			this._libraryManagerControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryManagerControl.AutoSize = true;
			this._libraryManagerControl.Location = new System.Drawing.Point(-2, 148);
			this._libraryManagerControl.Name = "_libraryManagerControl";
			this._libraryManagerControl.Size = new System.Drawing.Size(339, 29);
			this._libraryManagerControl.TabIndex = 2;
			//
			//_libraryControl
			//
			this._libraryControl.AllowPlaceholders = true;
			this._libraryControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._libraryControl.AutoSize = true;
			this._libraryControl.Location = new System.Drawing.Point(3, 0);
			this._libraryControl.Name = "_libraryControl";
			this._libraryControl.Size = new System.Drawing.Size(339, 92);
			this._libraryControl.TabIndex = 1;
			this._libraryControl.LibraryNameChanged += new System.EventHandler(this._libraryControl_LibraryNameChanged);
			this._libraryControl.LibManItemSelected += new System.EventHandler<PELTELOR.ElreVia.LibManObject.LibManItemEventArgs>(this._libraryControl_LibManItemSelected);
			// 
			// _defaultResolutionLabel
			// 
			this._defaultResolutionLabel.AutoSize = true;
			this._defaultResolutionLabel.Location = new System.Drawing.Point(0, 101);
			this._defaultResolutionLabel.Name = "_defaultResolutionLabel";
			this._defaultResolutionLabel.Size = new System.Drawing.Size(94, 13);
			this._defaultResolutionLabel.TabIndex = 6;
			this._defaultResolutionLabel.Text = "Default Resolution";
			this.toolTip1.SetToolTip(this._defaultResolutionLabel, "Select the default resolution (only for #Placeholders)");
			// 
			// _defaultResolutionTextBox
			// 
			this._defaultResolutionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this._defaultResolutionTextBox.Location = new System.Drawing.Point(123, 98);
			this._defaultResolutionTextBox.Name = "_defaultResolutionTextBox";
			this._defaultResolutionTextBox.Size = new System.Drawing.Size(176, 20);
			this._defaultResolutionTextBox.TabIndex = 7;
			this.toolTip1.SetToolTip(this._defaultResolutionTextBox, "Select the default resolution (only for #Placeholders)");
			// 
			// _defaultResolutionSelectorButton
			// 
			this._defaultResolutionSelectorButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this._defaultResolutionSelectorButton.AutoSize = true;
			this._defaultResolutionSelectorButton.Location = new System.Drawing.Point(304, 96);
			this._defaultResolutionSelectorButton.Name = "_defaultResolutionSelectorButton";
			this._defaultResolutionSelectorButton.Size = new System.Drawing.Size(35, 23);
			this._defaultResolutionSelectorButton.TabIndex = 8;
			this._defaultResolutionSelectorButton.Text = "...";
			this.toolTip1.SetToolTip(this._defaultResolutionSelectorButton, "Select the default resolution (only for #Placeholders)");
			this._defaultResolutionSelectorButton.UseVisualStyleBackColor = true;
			this._defaultResolutionSelectorButton.Click += new System.EventHandler(this._defaultResolutionSelectorButton_Click);
			//
			//LibraryAdderConfigurator
			//
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._defaultResolutionSelectorButton);
			this.Controls.Add(this._defaultResolutionTextBox);
			this.Controls.Add(this._defaultResolutionLabel);
			this.Controls.Add(this._libraryControl);
			this.Controls.Add(this._forceAdditionCheckBox);
			this.Controls.Add(this._tbRepositoryName);
			this.Controls.Add(this._libraryManagerControl);
			this.Name = "LibraryAdderConfigurator";
			this.Size = new System.Drawing.Size(347, 238);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		private System.Windows.Forms.CheckBox _forceAdditionCheckBox;
		private LibraryManagerControl _libraryManagerControl;
		private Controls.LibraryControl _libraryControl;
		private System.Windows.Forms.ToolTip toolTip1;
		private Controls.RepositoryControl _tbRepositoryName;
		private System.Windows.Forms.Label _defaultResolutionLabel;
		private System.Windows.Forms.TextBox _defaultResolutionTextBox;
		private System.Windows.Forms.Button _defaultResolutionSelectorButton;
	}
}
