using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverProjects.ConfigPages
{
	partial class ExtractProjectArchivePage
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExtractProjectArchivePage));
			this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._projectArchiveLabel = new System.Windows.Forms.Label();
			this._destinationFolderLabel = new System.Windows.Forms.Label();
			this._projectArchiveTextBox = new System.Windows.Forms.TextBox();
			this._destinationFolderTextBox = new System.Windows.Forms.TextBox();
			this._projectArchiveButton = new System.Windows.Forms.Button();
			this._destinationFolderButton = new System.Windows.Forms.Button();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this._overwriteExistingCheckBox = new System.Windows.Forms.CheckBox();
			this._extracAllAdditionalFilesCheckBox = new System.Windows.Forms.CheckBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._extractGroupBox = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._loadProjectOptionsControl = new PELTELOR.ElreVia.TestDriverProjects.ConfigPages.LoadProjectOptionsControl();
			this._tableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this._extractGroupBox.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _tableLayoutPanel
			// 
			resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
			this._tableLayoutPanel.Controls.Add(this._projectArchiveLabel, 0, 0);
			this._tableLayoutPanel.Controls.Add(this._destinationFolderLabel, 0, 1);
			this._tableLayoutPanel.Controls.Add(this._projectArchiveTextBox, 1, 0);
			this._tableLayoutPanel.Controls.Add(this._destinationFolderTextBox, 1, 1);
			this._tableLayoutPanel.Controls.Add(this._projectArchiveButton, 2, 0);
			this._tableLayoutPanel.Controls.Add(this._destinationFolderButton, 2, 1);
			this._tableLayoutPanel.Name = "_tableLayoutPanel";
			// 
			// _projectArchiveLabel
			// 
			resources.ApplyResources(this._projectArchiveLabel, "_projectArchiveLabel");
			this._projectArchiveLabel.Name = "_projectArchiveLabel";
			// 
			// _destinationFolderLabel
			// 
			resources.ApplyResources(this._destinationFolderLabel, "_destinationFolderLabel");
			this._destinationFolderLabel.Name = "_destinationFolderLabel";
			// 
			// _projectArchiveTextBox
			// 
			resources.ApplyResources(this._projectArchiveTextBox, "_projectArchiveTextBox");
			this._projectArchiveTextBox.Name = "_projectArchiveTextBox";
			this._projectArchiveTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _destinationFolderTextBox
			// 
			resources.ApplyResources(this._destinationFolderTextBox, "_destinationFolderTextBox");
			this._destinationFolderTextBox.Name = "_destinationFolderTextBox";
			this._destinationFolderTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _projectArchiveButton
			// 
			resources.ApplyResources(this._projectArchiveButton, "_projectArchiveButton");
			this._projectArchiveButton.Name = "_projectArchiveButton";
			this._projectArchiveButton.UseVisualStyleBackColor = true;
			this._projectArchiveButton.Click += new System.EventHandler(this._projectArchiveButton_Click);
			// 
			// _destinationFolderButton
			// 
			resources.ApplyResources(this._destinationFolderButton, "_destinationFolderButton");
			this._destinationFolderButton.Name = "_destinationFolderButton";
			this._destinationFolderButton.UseVisualStyleBackColor = true;
			this._destinationFolderButton.Click += new System.EventHandler(this._destinationFolderButton_Click);
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// _overwriteExistingCheckBox
			// 
			resources.ApplyResources(this._overwriteExistingCheckBox, "_overwriteExistingCheckBox");
			this._overwriteExistingCheckBox.Name = "_overwriteExistingCheckBox";
			this._overwriteExistingCheckBox.UseVisualStyleBackColor = true;
			this._overwriteExistingCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _extracAllAdditionalFilesCheckBox
			// 
			resources.ApplyResources(this._extracAllAdditionalFilesCheckBox, "_extracAllAdditionalFilesCheckBox");
			this._extracAllAdditionalFilesCheckBox.Name = "_extracAllAdditionalFilesCheckBox";
			this._extracAllAdditionalFilesCheckBox.UseVisualStyleBackColor = true;
			this._extracAllAdditionalFilesCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// _extractGroupBox
			// 
			resources.ApplyResources(this._extractGroupBox, "_extractGroupBox");
			this._extractGroupBox.Controls.Add(this.tableLayoutPanel1);
			this._extractGroupBox.Name = "_extractGroupBox";
			this._extractGroupBox.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._extracAllAdditionalFilesCheckBox, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this._overwriteExistingCheckBox, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _loadProjectOptionsControl
			// 
			resources.ApplyResources(this._loadProjectOptionsControl, "_loadProjectOptionsControl");
			this._loadProjectOptionsControl.FailOnMissingLibraries = false;
			this._loadProjectOptionsControl.Name = "_loadProjectOptionsControl";
			this._loadProjectOptionsControl.OtherMessagesBoxes = PELTELOR.ElreVia.TestManager.MessageService.UnknownMessageHandling.Ignore;
			this._loadProjectOptionsControl.UpdateAllVerions = false;
			this._loadProjectOptionsControl.UpdateCompilerVersion = false;
			this._loadProjectOptionsControl.UpdateLibraryVersions = false;
			this._loadProjectOptionsControl.UpdateStorageFormate = false;
			this._loadProjectOptionsControl.UpdateVisualisationProfile = false;
			this._loadProjectOptionsControl.DisableProjectInspection = false;
			this._loadProjectOptionsControl.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
			// 
			// ExtractProjectArchivePage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._loadProjectOptionsControl);
			this.Controls.Add(this._extractGroupBox);
			this.Controls.Add(this.tableLayoutPanel2);
			this.Controls.Add(this._tableLayoutPanel);
			this.Name = "ExtractProjectArchivePage";
			this._tableLayoutPanel.ResumeLayout(false);
			this._tableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this._extractGroupBox.ResumeLayout(false);
			this._extractGroupBox.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
		private System.Windows.Forms.Label _projectArchiveLabel;
		private System.Windows.Forms.Label _destinationFolderLabel;
		private System.Windows.Forms.TextBox _projectArchiveTextBox;
		private System.Windows.Forms.TextBox _destinationFolderTextBox;
		private System.Windows.Forms.Button _projectArchiveButton;
		private System.Windows.Forms.Button _destinationFolderButton;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.CheckBox _overwriteExistingCheckBox;
		private System.Windows.Forms.CheckBox _extracAllAdditionalFilesCheckBox;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.ToolTip _toolTip;
		private LoadProjectOptionsControl _loadProjectOptionsControl;
		private System.Windows.Forms.GroupBox _extractGroupBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
	}
}
