using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceScannerDialog;
using PELTELOR.ElreVia.OnlineUI;
using PELTELOR.ElreVia.DeviceInformationDialog;
using PELTELOR.ElreVia.DeviceCommunicationSettings;
using PELTELOR.ElreVia.Core;

namespace PELTELOR.ElreVia.Redundancy
{
    partial class RedundancyConnectionMixSettingsTab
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedundancyConnectionMixSettingsTab));
            this._firstRedundancyLinkGroupBox = new System.Windows.Forms.GroupBox();
            this._btnGetAdapter2 = new System.Windows.Forms.Button();
            this._btnGetAdapter1 = new System.Windows.Forms.Button();
            this._ipAddressPlc2Control = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._ipAddressPlc1Control = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._portTextBox = new System.Windows.Forms.TextBox();
            this._portLabel = new System.Windows.Forms.Label();
            this._ipAddressPlc1Label = new System.Windows.Forms.Label();
            this._ipAddressPlc2Label = new System.Windows.Forms.Label();
            this._browseAdapterPlc2Button = new System.Windows.Forms.Button();
            this._browseAdapterPlc1Button = new System.Windows.Forms.Button();
            this._macAddressPlc1Label = new System.Windows.Forms.Label();
            this._macAddressPlc1MaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this._macAddressPlc2Label = new System.Windows.Forms.Label();
            this._macAddressPlc2MaskedTextBox = new System.Windows.Forms.MaskedTextBox();
            this._firstRedundancyLinkGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // _firstRedundancyLinkGroupBox
            // 
            this._firstRedundancyLinkGroupBox.Controls.Add(this._btnGetAdapter2);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._btnGetAdapter1);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc2Control);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc1Control);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._portTextBox);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._portLabel);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc1Label);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc2Label);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._browseAdapterPlc2Button);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._browseAdapterPlc1Button);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._macAddressPlc1Label);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._macAddressPlc1MaskedTextBox);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._macAddressPlc2Label);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._macAddressPlc2MaskedTextBox);
            resources.ApplyResources(this._firstRedundancyLinkGroupBox, "_firstRedundancyLinkGroupBox");
            this._firstRedundancyLinkGroupBox.Name = "_firstRedundancyLinkGroupBox";
            this._firstRedundancyLinkGroupBox.TabStop = false;
            // 
            // _btnGetAdapter2
            // 
            resources.ApplyResources(this._btnGetAdapter2, "_btnGetAdapter2");
            this._btnGetAdapter2.Name = "_btnGetAdapter2";
            this._btnGetAdapter2.UseVisualStyleBackColor = true;
            this._btnGetAdapter2.Click += new System.EventHandler(this.GetAdapter_Click);
            // 
            // _btnGetAdapter1
            // 
            resources.ApplyResources(this._btnGetAdapter1, "_btnGetAdapter1");
            this._btnGetAdapter1.Name = "_btnGetAdapter1";
            this._btnGetAdapter1.UseVisualStyleBackColor = true;
            this._btnGetAdapter1.Click += new System.EventHandler(this.GetAdapter_Click);
            // 
            // _ipAddressPlc2Control
            // 
            this._ipAddressPlc2Control.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
            this._ipAddressPlc2Control.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc2Control, "_ipAddressPlc2Control");
            this._ipAddressPlc2Control.Name = "_ipAddressPlc2Control";
            this._ipAddressPlc2Control.ReadOnly = false;
            this._ipAddressPlc2Control.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this.OnIpAddressPlc2FieldChanged);
            // 
            // _ipAddressPlc1Control
            // 
            this._ipAddressPlc1Control.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
            this._ipAddressPlc1Control.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc1Control, "_ipAddressPlc1Control");
            this._ipAddressPlc1Control.Name = "_ipAddressPlc1Control";
            this._ipAddressPlc1Control.ReadOnly = false;
            this._ipAddressPlc1Control.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this.OnIpAddressPlc1FieldChanged);
            // 
            // _portTextBox
            // 
            resources.ApplyResources(this._portTextBox, "_portTextBox");
            this._portTextBox.Name = "_portTextBox";
            this._portTextBox.TextChanged += new System.EventHandler(this.OnPortTextBoxTextChanged);
            // 
            // _portLabel
            // 
            resources.ApplyResources(this._portLabel, "_portLabel");
            this._portLabel.Name = "_portLabel";
            // 
            // _ipAddressPlc1Label
            // 
            resources.ApplyResources(this._ipAddressPlc1Label, "_ipAddressPlc1Label");
            this._ipAddressPlc1Label.Name = "_ipAddressPlc1Label";
            // 
            // _ipAddressPlc2Label
            // 
            resources.ApplyResources(this._ipAddressPlc2Label, "_ipAddressPlc2Label");
            this._ipAddressPlc2Label.Name = "_ipAddressPlc2Label";
            // 
            // _browseAdapterPlc2Button
            // 
            resources.ApplyResources(this._browseAdapterPlc2Button, "_browseAdapterPlc2Button");
            this._browseAdapterPlc2Button.Name = "_browseAdapterPlc2Button";
            this._browseAdapterPlc2Button.UseVisualStyleBackColor = true;
            this._browseAdapterPlc2Button.Click += new System.EventHandler(this.OnBrowseAdapterPlc2ButtonClick);
            // 
            // _browseAdapterPlc1Button
            // 
            resources.ApplyResources(this._browseAdapterPlc1Button, "_browseAdapterPlc1Button");
            this._browseAdapterPlc1Button.Name = "_browseAdapterPlc1Button";
            this._browseAdapterPlc1Button.UseVisualStyleBackColor = true;
            this._browseAdapterPlc1Button.Click += new System.EventHandler(this.OnBrowseAdapterPlc1ButtonClick);
            // 
            // _macAddressPlc1Label
            // 
            resources.ApplyResources(this._macAddressPlc1Label, "_macAddressPlc1Label");
            this._macAddressPlc1Label.Name = "_macAddressPlc1Label";
            // 
            // _macAddressPlc1MaskedTextBox
            // 
            this._macAddressPlc1MaskedTextBox.AsciiOnly = true;
            this._macAddressPlc1MaskedTextBox.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            resources.ApplyResources(this._macAddressPlc1MaskedTextBox, "_macAddressPlc1MaskedTextBox");
            this._macAddressPlc1MaskedTextBox.Name = "_macAddressPlc1MaskedTextBox";
            this._macAddressPlc1MaskedTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this._macAddressPlc1MaskedTextBox.TextChanged += new System.EventHandler(this.OnMacAddressPlc1TextChanged);
            // 
            // _macAddressPlc2Label
            // 
            resources.ApplyResources(this._macAddressPlc2Label, "_macAddressPlc2Label");
            this._macAddressPlc2Label.Name = "_macAddressPlc2Label";
            // 
            // _macAddressPlc2MaskedTextBox
            // 
            this._macAddressPlc2MaskedTextBox.AsciiOnly = true;
            this._macAddressPlc2MaskedTextBox.CutCopyMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            resources.ApplyResources(this._macAddressPlc2MaskedTextBox, "_macAddressPlc2MaskedTextBox");
            this._macAddressPlc2MaskedTextBox.Name = "_macAddressPlc2MaskedTextBox";
            this._macAddressPlc2MaskedTextBox.TextMaskFormat = System.Windows.Forms.MaskFormat.IncludePromptAndLiterals;
            this._macAddressPlc2MaskedTextBox.TextChanged += new System.EventHandler(this.OnMacAddressPlc2TextChanged);
            // 
            // RedundancyConnectionMixSettingsTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._firstRedundancyLinkGroupBox);
            this.Name = "RedundancyConnectionMixSettingsTab";
            this._firstRedundancyLinkGroupBox.ResumeLayout(false);
            this._firstRedundancyLinkGroupBox.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private GroupBox _firstRedundancyLinkGroupBox;
        private Button _browseAdapterPlc2Button;
        private Button _browseAdapterPlc1Button;
        private Label _macAddressPlc1Label;
        private MaskedTextBox _macAddressPlc1MaskedTextBox;
        private Label _macAddressPlc2Label;
        private MaskedTextBox _macAddressPlc2MaskedTextBox;
        private IPAddressControl _ipAddressPlc2Control;
        private IPAddressControl _ipAddressPlc1Control;
        private TextBox _portTextBox;
        private Label _portLabel;
        private Label _ipAddressPlc1Label;
        private Label _ipAddressPlc2Label;
        private Button _btnGetAdapter2;
        private Button _btnGetAdapter1;
    }
}
