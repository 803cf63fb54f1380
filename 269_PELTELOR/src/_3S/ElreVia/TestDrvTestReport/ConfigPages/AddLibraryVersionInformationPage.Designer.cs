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
    partial class AddLibraryVersionInformationPage
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ToolTip updateDevicePageToolTip;
        private System.Windows.Forms.Button _currentSelectedLibManButton;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AddLibraryVersionInformationPage));
            this._pathLabel = new System.Windows.Forms.Label();
            this._versionLabel = new System.Windows.Forms.Label();
            this._pathTextBox = new System.Windows.Forms.TextBox();
            this._addLibraryVersionInformationModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
            this.updateDevicePageToolTip = new System.Windows.Forms.ToolTip(this.components);
            this._currentSelectedLibManButton = new System.Windows.Forms.Button();
            this._flattenCheckBox = new System.Windows.Forms.CheckBox();
            this._regexTextBox = new System.Windows.Forms.TextBox();
            this._regexLabel = new System.Windows.Forms.Label();
            this._recursionDepthComboBox = new System.Windows.Forms.ComboBox();
            this._showOtherVersionsCheckBox = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this._addLibraryVersionInformationModelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this.SuspendLayout();
            // 
            // _pathLabel
            // 
            this._pathLabel.AutoSize = true;
            this._pathLabel.Location = new System.Drawing.Point(3, 9);
            this._pathLabel.Name = "_pathLabel";
            this._pathLabel.Size = new System.Drawing.Size(70, 13);
            this._pathLabel.TabIndex = 0;
            this._pathLabel.Text = "LibMan Path:";
            // 
            // _versionLabel
            // 
            this._versionLabel.AutoSize = true;
            this._versionLabel.Location = new System.Drawing.Point(3, 59);
            this._versionLabel.Name = "_versionLabel";
            this._versionLabel.Size = new System.Drawing.Size(88, 13);
            this._versionLabel.TabIndex = 2;
            this._versionLabel.Text = "Recursion depth:";
            // 
            // _pathTextBox
            // 
            this._pathTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._pathTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._addLibraryVersionInformationModelBindingSource, "Path", true));
            this._pathTextBox.Location = new System.Drawing.Point(112, 4);
            this._pathTextBox.Name = "_pathTextBox";
            this._pathTextBox.Size = new System.Drawing.Size(199, 20);
            this._pathTextBox.TabIndex = 1;
            this.updateDevicePageToolTip.SetToolTip(this._pathTextBox, "Select a library manager.");
            // 
            // _addLibraryVersionInformationModelBindingSource
            // 
            this._addLibraryVersionInformationModelBindingSource.DataSource = typeof(PELTELOR.ElreVia.TestDrvTestReport.ConfigPages.AddLibraryVersionInformationModel);
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            this.errorProvider1.DataSource = this._addLibraryVersionInformationModelBindingSource;
            // 
            // _currentSelectedLibManButton
            // 
            this._currentSelectedLibManButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._currentSelectedLibManButton.AutoSize = true;
            this._currentSelectedLibManButton.Image = ((System.Drawing.Image)(resources.GetObject("_currentSelectedLibManButton.Image")));
            this._currentSelectedLibManButton.Location = new System.Drawing.Point(318, 3);
            this._currentSelectedLibManButton.Name = "_currentSelectedLibManButton";
            this._currentSelectedLibManButton.Size = new System.Drawing.Size(29, 23);
            this._currentSelectedLibManButton.TabIndex = 4;
            this.updateDevicePageToolTip.SetToolTip(this._currentSelectedLibManButton, "Use the device currently selected.");
            this._currentSelectedLibManButton.UseVisualStyleBackColor = false;
            this._currentSelectedLibManButton.Click += new System.EventHandler(this._currentSelectedLibManButton_Click);
            // 
            // _flattenCheckBox
            // 
            this._flattenCheckBox.AutoSize = true;
            this._flattenCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._addLibraryVersionInformationModelBindingSource, "Flatten", true));
            this._flattenCheckBox.Location = new System.Drawing.Point(6, 83);
            this._flattenCheckBox.Name = "_flattenCheckBox";
            this._flattenCheckBox.Size = new System.Drawing.Size(128, 17);
            this._flattenCheckBox.TabIndex = 6;
            this._flattenCheckBox.Text = "Flatten dependencies";
            this.updateDevicePageToolTip.SetToolTip(this._flattenCheckBox, "Referenced libraries get their own top level entry to show their dependencies.");
            this._flattenCheckBox.UseVisualStyleBackColor = true;
            // 
            // _regexTextBox
            // 
            this._regexTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._regexTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._addLibraryVersionInformationModelBindingSource, "RegEx", true));
            this._regexTextBox.Location = new System.Drawing.Point(112, 30);
            this._regexTextBox.Name = "_regexTextBox";
            this._regexTextBox.Size = new System.Drawing.Size(199, 20);
            this._regexTextBox.TabIndex = 11;
            this.updateDevicePageToolTip.SetToolTip(this._regexTextBox, "Only print libraries matching that expression.");
            // 
            // _regexLabel
            // 
            this._regexLabel.AutoSize = true;
            this._regexLabel.Location = new System.Drawing.Point(3, 33);
            this._regexLabel.Name = "_regexLabel";
            this._regexLabel.Size = new System.Drawing.Size(101, 13);
            this._regexLabel.TabIndex = 10;
            this._regexLabel.Text = "Regular Expression:";
            this.updateDevicePageToolTip.SetToolTip(this._regexLabel, "Only print libraries matching that expression.");
            // 
            // _recursionDepthComboBox
            // 
            this._recursionDepthComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right));
            this._recursionDepthComboBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._addLibraryVersionInformationModelBindingSource, "Depth", true));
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
            this._showOtherVersionsCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._addLibraryVersionInformationModelBindingSource, "Alternatives", true));
            this._showOtherVersionsCheckBox.Location = new System.Drawing.Point(6, 106);
            this._showOtherVersionsCheckBox.Name = "_showOtherVersionsCheckBox";
            this._showOtherVersionsCheckBox.Size = new System.Drawing.Size(163, 17);
            this._showOtherVersionsCheckBox.TabIndex = 7;
            this._showOtherVersionsCheckBox.Text = "Show other installed versions";
            this._showOtherVersionsCheckBox.UseVisualStyleBackColor = true;
            // 
            // AddLibraryVersionInformationPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._regexTextBox);
            this.Controls.Add(this._regexLabel);
            this.Controls.Add(this._showOtherVersionsCheckBox);
            this.Controls.Add(this._flattenCheckBox);
            this.Controls.Add(this._recursionDepthComboBox);
            this.Controls.Add(this._currentSelectedLibManButton);
            this.Controls.Add(this._pathTextBox);
            this.Controls.Add(this._versionLabel);
            this.Controls.Add(this._pathLabel);
            this.Name = "AddLibraryVersionInformationPage";
            this.Size = new System.Drawing.Size(350, 130);
            ((System.ComponentModel.ISupportInitialize)(this._addLibraryVersionInformationModelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label _pathLabel;
        private System.Windows.Forms.Label _versionLabel;
        private System.Windows.Forms.TextBox _pathTextBox;
        private System.Windows.Forms.BindingSource _addLibraryVersionInformationModelBindingSource;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.CheckBox _showOtherVersionsCheckBox;
        private System.Windows.Forms.CheckBox _flattenCheckBox;
        private System.Windows.Forms.TextBox _regexTextBox;
        private System.Windows.Forms.Label _regexLabel;
    }
}
