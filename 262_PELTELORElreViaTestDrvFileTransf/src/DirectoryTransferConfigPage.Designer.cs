using System.Windows.Forms;
namespace PELTELOR.ElreVia.TestDrvFileTransfer {
	partial class DirectoryTransferConfigPage {
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung.
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DirectoryTransferConfigPage));
            this._btnPickDevice = new System.Windows.Forms.Button();
            this._tbDeviceName = new System.Windows.Forms.TextBox();
            this._deviceGroupBox = new System.Windows.Forms.GroupBox();
            this._lblDeviceName = new System.Windows.Forms.Label();
            this._lblDirectoryOnTarget = new System.Windows.Forms.Label();
            this._fileGroup = new System.Windows.Forms.GroupBox();
            this._lblDirectoryOnHost = new System.Windows.Forms.Label();
            this._tbDirectoryOnHost = new System.Windows.Forms.TextBox();
            this._tbDirectoryOnTarget = new System.Windows.Forms.TextBox();
            this._groupTransferSettings = new System.Windows.Forms.GroupBox();
            this._cbOverwrite = new System.Windows.Forms.CheckBox();
            this._tbRegex = new System.Windows.Forms.TextBox();
            this._cbRegex = new System.Windows.Forms.CheckBox();
            this._cbRecursive = new System.Windows.Forms.CheckBox();
            this._deviceGroupBox.SuspendLayout();
            this._fileGroup.SuspendLayout();
            this._groupTransferSettings.SuspendLayout();
            this.SuspendLayout();
            // 
            // _btnPickDevice
            // 
            resources.ApplyResources(this._btnPickDevice, "_btnPickDevice");
            this._btnPickDevice.Name = "_btnPickDevice";
            this._btnPickDevice.UseVisualStyleBackColor = true;
            // 
            // _tbDeviceName
            // 
            resources.ApplyResources(this._tbDeviceName, "_tbDeviceName");
            this._tbDeviceName.Name = "_tbDeviceName";
            // 
            // _deviceGroupBox
            // 
            resources.ApplyResources(this._deviceGroupBox, "_deviceGroupBox");
            this._deviceGroupBox.Controls.Add(this._btnPickDevice);
            this._deviceGroupBox.Controls.Add(this._tbDeviceName);
            this._deviceGroupBox.Controls.Add(this._lblDeviceName);
            this._deviceGroupBox.Name = "_deviceGroupBox";
            this._deviceGroupBox.TabStop = false;
            // 
            // _lblDeviceName
            // 
            resources.ApplyResources(this._lblDeviceName, "_lblDeviceName");
            this._lblDeviceName.Name = "_lblDeviceName";
            // 
            // _lblDirectoryOnTarget
            // 
            resources.ApplyResources(this._lblDirectoryOnTarget, "_lblDirectoryOnTarget");
            this._lblDirectoryOnTarget.Name = "_lblDirectoryOnTarget";
            // 
            // _fileGroup
            // 
            resources.ApplyResources(this._fileGroup, "_fileGroup");
            this._fileGroup.Controls.Add(this._lblDirectoryOnHost);
            this._fileGroup.Controls.Add(this._tbDirectoryOnHost);
            this._fileGroup.Controls.Add(this._lblDirectoryOnTarget);
            this._fileGroup.Controls.Add(this._tbDirectoryOnTarget);
            this._fileGroup.Name = "_fileGroup";
            this._fileGroup.TabStop = false;
            // 
            // _lblDirectoryOnHost
            // 
            resources.ApplyResources(this._lblDirectoryOnHost, "_lblDirectoryOnHost");
            this._lblDirectoryOnHost.Name = "_lblDirectoryOnHost";
            // 
            // _tbDirectoryOnHost
            // 
            resources.ApplyResources(this._tbDirectoryOnHost, "_tbDirectoryOnHost");
            this._tbDirectoryOnHost.Name = "_tbDirectoryOnHost";
            // 
            // _tbDirectoryOnTarget
            // 
            resources.ApplyResources(this._tbDirectoryOnTarget, "_tbDirectoryOnTarget");
            this._tbDirectoryOnTarget.Name = "_tbDirectoryOnTarget";
            // 
            // _groupTransferSettings
            // 
            resources.ApplyResources(this._groupTransferSettings, "_groupTransferSettings");
            this._groupTransferSettings.Controls.Add(this._cbOverwrite);
            this._groupTransferSettings.Controls.Add(this._tbRegex);
            this._groupTransferSettings.Controls.Add(this._cbRegex);
            this._groupTransferSettings.Controls.Add(this._cbRecursive);
            this._groupTransferSettings.Name = "_groupTransferSettings";
            this._groupTransferSettings.TabStop = false;
            // 
            // _cbOverwrite
            // 
            resources.ApplyResources(this._cbOverwrite, "_cbOverwrite");
            this._cbOverwrite.Name = "_cbOverwrite";
            this._cbOverwrite.UseVisualStyleBackColor = true;
            // 
            // _tbRegex
            // 
            resources.ApplyResources(this._tbRegex, "_tbRegex");
            this._tbRegex.Name = "_tbRegex";
            // 
            // _cbRegex
            // 
            resources.ApplyResources(this._cbRegex, "_cbRegex");
            this._cbRegex.Name = "_cbRegex";
            this._cbRegex.UseVisualStyleBackColor = true;
            // 
            // _cbRecursive
            // 
            resources.ApplyResources(this._cbRecursive, "_cbRecursive");
            this._cbRecursive.Name = "_cbRecursive";
            this._cbRecursive.UseVisualStyleBackColor = true;
            // 
            // DirectoryTransferConfigPage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._groupTransferSettings);
            this.Controls.Add(this._fileGroup);
            this.Controls.Add(this._deviceGroupBox);
            this.Name = "DirectoryTransferConfigPage";
            this._deviceGroupBox.ResumeLayout(false);
            this._deviceGroupBox.PerformLayout();
            this._fileGroup.ResumeLayout(false);
            this._fileGroup.PerformLayout();
            this._groupTransferSettings.ResumeLayout(false);
            this._groupTransferSettings.PerformLayout();
            this.ResumeLayout(false);

		}
        #endregion

        private Button _btnPickDevice;
        private TextBox _tbDeviceName;
        private GroupBox _deviceGroupBox;
        private Label _lblDeviceName;
        private Label _lblDirectoryOnTarget;
        private GroupBox _fileGroup;
        private Label _lblDirectoryOnHost;
        private TextBox _tbDirectoryOnHost;
        private TextBox _tbDirectoryOnTarget;
        private GroupBox _groupTransferSettings;
        private CheckBox _cbRecursive;
        private CheckBox _cbRegex;
        private TextBox _tbRegex;
        private CheckBox _cbOverwrite;
	}
}
