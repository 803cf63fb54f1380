namespace PELTELOR.ElreVia.TestDrvFileTransfer
{
    partial class AddRemoveItemPage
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddRemoveItemPage));
            this._deviceGroupBox = new System.Windows.Forms.GroupBox();
            this._btnPickDevice = new System.Windows.Forms.Button();
            this._deviceNameTextBox = new System.Windows.Forms.TextBox();
            this.addRemoveItemModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this._deviceNameLabel = new System.Windows.Forms.Label();
            this._groupFileInfo = new System.Windows.Forms.GroupBox();
            this.label1 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._comboExpectErrors = new System.Windows.Forms.ComboBox();
            this._recursiveRemoveCheckBox = new System.Windows.Forms.CheckBox();
            this._deviceGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.addRemoveItemModelBindingSource)).BeginInit();
            this._groupFileInfo.SuspendLayout();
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
            this._deviceNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addRemoveItemModelBindingSource, "DeviceName", true));
            this._deviceNameTextBox.Name = "_deviceNameTextBox";
            // 
            // addRemoveItemModelBindingSource
            // 
            this.addRemoveItemModelBindingSource.DataSource = typeof(PELTELOR.ElreVia.TestDrvFileTransfer.AddRemoveItemModel);
            // 
            // _deviceNameLabel
            // 
            resources.ApplyResources(this._deviceNameLabel, "_deviceNameLabel");
            this._deviceNameLabel.Name = "_deviceNameLabel";
            // 
            // _groupFileInfo
            // 
            resources.ApplyResources(this._groupFileInfo, "_groupFileInfo");
            this._groupFileInfo.Controls.Add(this.label1);
            this._groupFileInfo.Controls.Add(this.textBox1);
            this._groupFileInfo.Name = "_groupFileInfo";
            this._groupFileInfo.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // textBox1
            // 
            resources.ApplyResources(this.textBox1, "textBox1");
            this.textBox1.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addRemoveItemModelBindingSource, "ItemName", true));
            this.textBox1.Name = "textBox1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _comboExpectErrors
            // 
            this._comboExpectErrors.DataBindings.Add(new System.Windows.Forms.Binding("SelectedValue", this.addRemoveItemModelBindingSource, "ExpectedResult", true));
            this._comboExpectErrors.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comboExpectErrors.FormattingEnabled = true;
            resources.ApplyResources(this._comboExpectErrors, "_comboExpectErrors");
            this._comboExpectErrors.Name = "_comboExpectErrors";
            // 
            // _recursiveRemoveCheckBox
            // 
            resources.ApplyResources(this._recursiveRemoveCheckBox, "_recursiveRemoveCheckBox");
            this._recursiveRemoveCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.addRemoveItemModelBindingSource, "DeleteRecursive", true));
            this._recursiveRemoveCheckBox.Name = "_recursiveRemoveCheckBox";
            this._recursiveRemoveCheckBox.UseVisualStyleBackColor = true;
            // 
            // AddRemoveItemPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._recursiveRemoveCheckBox);
            this.Controls.Add(this._comboExpectErrors);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._groupFileInfo);
            this.Controls.Add(this._deviceGroupBox);
            this.Name = "AddRemoveItemPage";
            this._deviceGroupBox.ResumeLayout(false);
            this._deviceGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.addRemoveItemModelBindingSource)).EndInit();
            this._groupFileInfo.ResumeLayout(false);
            this._groupFileInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox _deviceGroupBox;
        private System.Windows.Forms.Button _btnPickDevice;
        private System.Windows.Forms.TextBox _deviceNameTextBox;
        private System.Windows.Forms.Label _deviceNameLabel;
        private System.Windows.Forms.GroupBox _groupFileInfo;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.BindingSource addRemoveItemModelBindingSource;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _comboExpectErrors;
        private System.Windows.Forms.CheckBox _recursiveRemoveCheckBox;
    }
}
