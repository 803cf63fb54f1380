using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvTestReport.ConfigPages
{
    partial class AddDeviceVersionInformationPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolTip updateDevicePageToolTip;
        private System.Windows.Forms.Button _currentSelectedDeviceButton;
        private System.Windows.Forms.ComboBox _recursionDepthComboBox;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddDeviceVersionInformationPage));
            this.labelName = new System.Windows.Forms.Label();
            this.labelVersion = new System.Windows.Forms.Label();
            this._pathTextBox = new System.Windows.Forms.TextBox();
            this._addDeviceVersionInformationModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.updateDevicePageToolTip = new System.Windows.Forms.ToolTip(this.components);
            this._currentSelectedDeviceButton = new System.Windows.Forms.Button();
            this._regexTextBox = new System.Windows.Forms.TextBox();
            this._regexLabel = new System.Windows.Forms.Label();
            this._recursionDepthComboBox = new System.Windows.Forms.ComboBox();
            this._showOtherVersionsCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._addDeviceVersionInformationModelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // labelName
            // 
			this.labelName.AutoSize = true;
            this.labelName.Location = new System.Drawing.Point(3, 9);
            this.labelName.Name = "labelName";
            this.labelName.Size = new System.Drawing.Size(69, 13);
            this.labelName.TabIndex = 0;
            this.labelName.Text = "Device Path:";
            // 
            // labelVersion
            // 
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(3, 59);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(88, 13);
            this.labelVersion.TabIndex = 2;
            this.labelVersion.Text = "Recursion depth:";
            // 
            // _pathTextBox
            // 
            this._pathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._pathTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._addDeviceVersionInformationModelBindingSource, "Path", true));
            this._pathTextBox.Location = new System.Drawing.Point(112, 4);
            this._pathTextBox.Name = "_pathTextBox";
            this._pathTextBox.Size = new System.Drawing.Size(199, 20);
            this._pathTextBox.TabIndex = 1;
            this.updateDevicePageToolTip.SetToolTip(this._pathTextBox, "Select a device object");
            // 
            // _addDeviceVersionInformationModelBindingSource
            // 
            this._addDeviceVersionInformationModelBindingSource.DataSource = typeof(PELTELOR.ElreVia.TestDrvTestReport.ConfigPages.AddDeviceVersionInformationModel);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.DataSource = this._addDeviceVersionInformationModelBindingSource;
            // 
            // _currentSelectedDeviceButton
            // 
            this._currentSelectedDeviceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._currentSelectedDeviceButton.AutoSize = true;
            this._currentSelectedDeviceButton.Image = ((System.Drawing.Image)(resources.GetObject("_currentSelectedDeviceButton.Image")));
            this._currentSelectedDeviceButton.Location = new System.Drawing.Point(318, 3);
            this._currentSelectedDeviceButton.Name = "_currentSelectedDeviceButton";
            this._currentSelectedDeviceButton.Size = new System.Drawing.Size(29, 23);
            this._currentSelectedDeviceButton.TabIndex = 4;
            this.updateDevicePageToolTip.SetToolTip(this._currentSelectedDeviceButton, "Use the device currently selected.");
            this._currentSelectedDeviceButton.UseVisualStyleBackColor = false;
            this._currentSelectedDeviceButton.Click += new System.EventHandler(this._currentSelectedDeviceButton_Click);
            // 
            // _regexTextBox
            // 
            this._regexTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._regexTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._addDeviceVersionInformationModelBindingSource, "RegEx", true));
            this._regexTextBox.Location = new System.Drawing.Point(112, 30);
            this._regexTextBox.Name = "_regexTextBox";
            this._regexTextBox.Size = new System.Drawing.Size(199, 20);
            this._regexTextBox.TabIndex = 9;
            this.updateDevicePageToolTip.SetToolTip(this._regexTextBox, "Only print devices matching that expression.");
            // 
            // _regexLabel
            // 
            this._regexLabel.AutoSize = true;
            this._regexLabel.Location = new System.Drawing.Point(3, 33);
            this._regexLabel.Name = "_regexLabel";
            this._regexLabel.Size = new System.Drawing.Size(101, 13);
            this._regexLabel.TabIndex = 8;
            this._regexLabel.Text = "Regular Expression:";
            this.updateDevicePageToolTip.SetToolTip(this._regexLabel, "Only print devices matching that expression.");
            // 
            // _recursionDepthComboBox
            // 
            this._recursionDepthComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._recursionDepthComboBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._addDeviceVersionInformationModelBindingSource, "Depth", true));
            this._recursionDepthComboBox.FormatString = "d";
            this._recursionDepthComboBox.FormattingEnabled = true;
            this._recursionDepthComboBox.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7",
            "8",
            "9",
            "10",
            "999"});
            this._recursionDepthComboBox.Location = new System.Drawing.Point(112, 56);
            this._recursionDepthComboBox.MaxDropDownItems = 16;
            this._recursionDepthComboBox.Name = "_recursionDepthComboBox";
            this._recursionDepthComboBox.Size = new System.Drawing.Size(199, 21);
            this._recursionDepthComboBox.TabIndex = 5;
            // 
            // _showOtherVersionsCheckBox
            // 
            this._showOtherVersionsCheckBox.AutoSize = true;
            this._showOtherVersionsCheckBox.BackColor = System.Drawing.SystemColors.Control;
            this._showOtherVersionsCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._addDeviceVersionInformationModelBindingSource, "Alternatives", true));
            this._showOtherVersionsCheckBox.Location = new System.Drawing.Point(6, 83);
            this._showOtherVersionsCheckBox.Name = "_showOtherVersionsCheckBox";
            this._showOtherVersionsCheckBox.Size = new System.Drawing.Size(163, 17);
            this._showOtherVersionsCheckBox.TabIndex = 7;
            this._showOtherVersionsCheckBox.Text = "Show other installed versions";
            this._showOtherVersionsCheckBox.UseVisualStyleBackColor = false;
            // 
            // AddDeviceVersionInformationPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._regexTextBox);
            this.Controls.Add(this._regexLabel);
            this.Controls.Add(this._showOtherVersionsCheckBox);
            this.Controls.Add(this._recursionDepthComboBox);
            this.Controls.Add(this._currentSelectedDeviceButton);
            this.Controls.Add(this._pathTextBox);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.labelName);
            this.Name = "AddDeviceVersionInformationPage";
            this.Size = new System.Drawing.Size(350, 105);
            ((System.ComponentModel.ISupportInitialize)(this._addDeviceVersionInformationModelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label labelName;
        private System.Windows.Forms.Label labelVersion;
        private System.Windows.Forms.TextBox _pathTextBox;
        private System.Windows.Forms.BindingSource _addDeviceVersionInformationModelBindingSource;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.CheckBox _showOtherVersionsCheckBox;
        private System.Windows.Forms.TextBox _regexTextBox;
        private System.Windows.Forms.Label _regexLabel;
    }
}
