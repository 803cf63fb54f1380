namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    partial class ReadDirectoryPage
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadDirectoryPage));
            this._deviceGroupBox = new System.Windows.Forms.GroupBox();
            this._btnPickDevice = new System.Windows.Forms.Button();
            this._deviceNameTextBox = new System.Windows.Forms.TextBox();
            this.readDirectoryModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._deviceNameLabel = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._rbModeMatch = new System.Windows.Forms.RadioButton();
            this._rbModeDontExist = new System.Windows.Forms.RadioButton();
            this._rbModeExist = new System.Windows.Forms.RadioButton();
            this._ttvDirEntries = new PELTELOR.ElreVia.Controls.Controls.TreeTableView();
            this.label2 = new System.Windows.Forms.Label();
            this._tbPath = new System.Windows.Forms.TextBox();
            this._deviceGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.readDirectoryModelBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _deviceGroupBox
            // 
            resources.ApplyResources(this._deviceGroupBox, "_deviceGroupBox");
            this._deviceGroupBox.Controls.Add(this._btnPickDevice);
            this._deviceGroupBox.Controls.Add(this._deviceNameTextBox);
            this._deviceGroupBox.Controls.Add(this._deviceNameLabel);
            this._deviceGroupBox.Name = "_deviceGroupBox";
            this._deviceGroupBox.TabStop = false;
            // 
            // _btnPickDevice
            // 
            resources.ApplyResources(this._btnPickDevice, "_btnPickDevice");
            this._btnPickDevice.Name = "_btnPickDevice";
            this._btnPickDevice.UseVisualStyleBackColor = true;
            // 
            // _deviceNameTextBox
            // 
            resources.ApplyResources(this._deviceNameTextBox, "_deviceNameTextBox");
            this._deviceNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.readDirectoryModelBindingSource, "DeviceName", true));
            this._deviceNameTextBox.Name = "_deviceNameTextBox";
            // 
            // readDirectoryModelBindingSource
            // 
            this.readDirectoryModelBindingSource.DataSource = typeof(PELTELOR.ElreVia.TestDrvFileTransfer.ReadDirectoryModel);
            // 
            // _deviceNameLabel
            // 
            resources.ApplyResources(this._deviceNameLabel, "_deviceNameLabel");
            this._deviceNameLabel.Name = "_deviceNameLabel";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _rbModeMatch
            // 
            resources.ApplyResources(this._rbModeMatch, "_rbModeMatch");
            this._rbModeMatch.Name = "_rbModeMatch";
            this._rbModeMatch.UseVisualStyleBackColor = true;
            // 
            // _rbModeDontExist
            // 
            resources.ApplyResources(this._rbModeDontExist, "_rbModeDontExist");
            this._rbModeDontExist.Name = "_rbModeDontExist";
            this._rbModeDontExist.UseVisualStyleBackColor = true;
            // 
            // _rbModeExist
            // 
            resources.ApplyResources(this._rbModeExist, "_rbModeExist");
            this._rbModeExist.Checked = true;
            this._rbModeExist.Name = "_rbModeExist";
            this._rbModeExist.TabStop = true;
            this._rbModeExist.UseVisualStyleBackColor = true;
            // 
            // _ttvDirEntries
            // 
            this._ttvDirEntries.AllowColumnReorder = false;
            resources.ApplyResources(this._ttvDirEntries, "_ttvDirEntries");
            this._ttvDirEntries.AutoRestoreSelection = false;
            this._ttvDirEntries.BackColor = System.Drawing.SystemColors.Window;
            this._ttvDirEntries.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this._ttvDirEntries.DoNotShrinkColumnsAutomatically = false;
            this._ttvDirEntries.ForceFocusOnClick = false;
            this._ttvDirEntries.GridLines = true;
            this._ttvDirEntries.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Clickable;
            this._ttvDirEntries.HideSelection = false;
            this._ttvDirEntries.ImmediateEdit = true;
            this._ttvDirEntries.Indent = 20;
            this._ttvDirEntries.KeepColumnWidthsAdjusted = true;
            this._ttvDirEntries.Model = null;
            this._ttvDirEntries.MultiSelect = true;
            this._ttvDirEntries.Name = "_ttvDirEntries";
            this._ttvDirEntries.NoSearchStrings = false;
            this._ttvDirEntries.OnlyWhenFocused = false;
            this._ttvDirEntries.OpenEditOnDblClk = true;
            this._ttvDirEntries.ReadOnly = false;
            this._ttvDirEntries.Scrollable = true;
            this._ttvDirEntries.ShowLines = false;
            this._ttvDirEntries.ShowPlusMinus = false;
            this._ttvDirEntries.ShowRootLines = false;
            this._ttvDirEntries.ToggleOnDblClk = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _tbPath
            // 
            resources.ApplyResources(this._tbPath, "_tbPath");
            this._tbPath.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.readDirectoryModelBindingSource, "Path", true));
            this._tbPath.Name = "_tbPath";
            // 
            // ReadDirectoryPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._tbPath);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._ttvDirEntries);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._rbModeMatch);
            this.Controls.Add(this._rbModeDontExist);
            this.Controls.Add(this._rbModeExist);
            this.Controls.Add(this._deviceGroupBox);
            this.Name = "ReadDirectoryPage";
            this._deviceGroupBox.ResumeLayout(false);
            this._deviceGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.readDirectoryModelBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

    }

        #endregion

        private System.Windows.Forms.GroupBox _deviceGroupBox;
        private System.Windows.Forms.Button _btnPickDevice;
        private System.Windows.Forms.TextBox _deviceNameTextBox;
        private System.Windows.Forms.BindingSource readDirectoryModelBindingSource;
        private System.Windows.Forms.Label _deviceNameLabel;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.RadioButton _rbModeMatch;
        private System.Windows.Forms.RadioButton _rbModeDontExist;
        private System.Windows.Forms.RadioButton _rbModeExist;
        private PELTELOR.ElreVia.Controls.Controls.TreeTableView _ttvDirEntries;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _tbPath;
    }
}
