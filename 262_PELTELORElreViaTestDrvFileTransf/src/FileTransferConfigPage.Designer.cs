namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
	partial class FileTransferConfigPage
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FileTransferConfigPage));
			this._deviceGroupBox = new System.Windows.Forms.GroupBox();
			this._deviceBrowseButton = new System.Windows.Forms.Button();
			this._deviceNameTextBox = new System.Windows.Forms.TextBox();
			this._deviceNameLabel = new System.Windows.Forms.Label();
			this._fileGroup = new System.Windows.Forms.GroupBox();
			this._labelFileOnHost = new System.Windows.Forms.Label();
			this._fileOnHostTextBox = new System.Windows.Forms.TextBox();
			this._labelFileOnTarget = new System.Windows.Forms.Label();
			this._fileNameOnTargetTextBox = new System.Windows.Forms.TextBox();
			this._labelMaxTime = new System.Windows.Forms.Label();
			this._maxTimeTextBox = new System.Windows.Forms.TextBox();
			this._deviceGroupBox.SuspendLayout();
			this._fileGroup.SuspendLayout();
			this.SuspendLayout();
			// 
			// _deviceGroupBox
			// 
			resources.ApplyResources(this._deviceGroupBox, "_deviceGroupBox");
			this._deviceGroupBox.Controls.Add(this._deviceBrowseButton);
			this._deviceGroupBox.Controls.Add(this._deviceNameTextBox);
			this._deviceGroupBox.Controls.Add(this._deviceNameLabel);
			this._deviceGroupBox.Name = "_deviceGroupBox";
			this._deviceGroupBox.TabStop = false;
			// 
			// _deviceBrowseButton
			// 
			resources.ApplyResources(this._deviceBrowseButton, "_deviceBrowseButton");
			this._deviceBrowseButton.Name = "_deviceBrowseButton";
			this._deviceBrowseButton.UseVisualStyleBackColor = true;
			// 
			// _deviceNameTextBox
			// 
			resources.ApplyResources(this._deviceNameTextBox, "_deviceNameTextBox");
			this._deviceNameTextBox.Name = "_deviceNameTextBox";
			// 
			// _deviceNameLabel
			// 
			resources.ApplyResources(this._deviceNameLabel, "_deviceNameLabel");
			this._deviceNameLabel.Name = "_deviceNameLabel";
			// 
			// _fileGroup
			// 
			resources.ApplyResources(this._fileGroup, "_fileGroup");
			this._fileGroup.Controls.Add(this._labelFileOnHost);
			this._fileGroup.Controls.Add(this._fileOnHostTextBox);
			this._fileGroup.Controls.Add(this._labelFileOnTarget);
			this._fileGroup.Controls.Add(this._fileNameOnTargetTextBox);
			this._fileGroup.Name = "_fileGroup";
			this._fileGroup.TabStop = false;
			// 
			// _labelFileOnHost
			// 
			resources.ApplyResources(this._labelFileOnHost, "_labelFileOnHost");
			this._labelFileOnHost.Name = "_labelFileOnHost";
			// 
			// _fileOnHostTextBox
			// 
			resources.ApplyResources(this._fileOnHostTextBox, "_fileOnHostTextBox");
			this._fileOnHostTextBox.Name = "_fileOnHostTextBox";
			// 
			// _labelFileOnTarget
			// 
			resources.ApplyResources(this._labelFileOnTarget, "_labelFileOnTarget");
			this._labelFileOnTarget.Name = "_labelFileOnTarget";
			// 
			// _fileNameOnTargetTextBox
			// 
			resources.ApplyResources(this._fileNameOnTargetTextBox, "_fileNameOnTargetTextBox");
			this._fileNameOnTargetTextBox.Name = "_fileNameOnTargetTextBox";
			// 
			// _labelMaxTime
			// 
			resources.ApplyResources(this._labelMaxTime, "_labelMaxTime");
			this._labelMaxTime.Name = "_labelMaxTime";
			// 
			// _maxTimeTextBox
			// 
			resources.ApplyResources(this._maxTimeTextBox, "_maxTimeTextBox");
			this._maxTimeTextBox.Name = "_maxTimeTextBox";
			// 
			// FileTransferConfigPage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this._maxTimeTextBox);
			this.Controls.Add(this._labelMaxTime);
			this.Controls.Add(this._fileGroup);
			this.Controls.Add(this._deviceGroupBox);
			this.Name = "FileTransferConfigPage";
			resources.ApplyResources(this, "$this");
			this._deviceGroupBox.ResumeLayout(false);
			this._deviceGroupBox.PerformLayout();
			this._fileGroup.ResumeLayout(false);
			this._fileGroup.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.GroupBox _deviceGroupBox;
		private System.Windows.Forms.Button _deviceBrowseButton;
		private System.Windows.Forms.TextBox _deviceNameTextBox;
		private System.Windows.Forms.Label _deviceNameLabel;
		private System.Windows.Forms.GroupBox _fileGroup;
		private System.Windows.Forms.Label _labelFileOnTarget;
		private System.Windows.Forms.TextBox _fileNameOnTargetTextBox;
		private System.Windows.Forms.Label _labelFileOnHost;
		private System.Windows.Forms.TextBox _fileOnHostTextBox;
		private System.Windows.Forms.Label _labelMaxTime;
		private System.Windows.Forms.TextBox _maxTimeTextBox;
	}
}
