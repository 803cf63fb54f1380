using System;
namespace PELTELOR.ElreVia.Redundancy
{
	partial class RedundancyConnectionIPSettingsTab
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		/// <summary> 
		/// Verwendete Ressourcen bereinigen.
		/// </summary>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RedundancyConnectionIPSettingsTab));
            this._firstRedundancyLinkGroupBox = new System.Windows.Forms.GroupBox();
            this._btnGetAdapter2 = new System.Windows.Forms.Button();
            this._btnGetAdapter1 = new System.Windows.Forms.Button();
            this._ipAddressPlc2FirstLinkControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._ipAddressPlc1FirstLinkControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._portFirstLinkTextBox = new System.Windows.Forms.TextBox();
            this._portFirstLinkLabel = new System.Windows.Forms.Label();
            this._ipAddressPlc1FirstLinkLabel = new System.Windows.Forms.Label();
            this._ipAddressPlc2FirstLinkLabel = new System.Windows.Forms.Label();
            this._secondRedundancyLinkGroupBox = new System.Windows.Forms.GroupBox();
            this._btnGetAdapter4 = new System.Windows.Forms.Button();
            this._btnGetAdapter3 = new System.Windows.Forms.Button();
            this._ipAddressPlc2SecondLinkControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._ipAddressPlc1SecondLinkControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._portSecondLinkTextBox = new System.Windows.Forms.TextBox();
            this._portSecondLinkLabel = new System.Windows.Forms.Label();
            this._ipAddressPlc1SecondLinkLabel = new System.Windows.Forms.Label();
            this._ipAddressPlc2SecondLinkLabel = new System.Windows.Forms.Label();
            this._useSecondLinkCheckBox = new System.Windows.Forms.CheckBox();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._firstRedundancyLinkGroupBox.SuspendLayout();
            this._secondRedundancyLinkGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _firstRedundancyLinkGroupBox
            // 
            this._firstRedundancyLinkGroupBox.Controls.Add(this._btnGetAdapter2);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._btnGetAdapter1);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc2FirstLinkControl);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc1FirstLinkControl);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._portFirstLinkTextBox);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._portFirstLinkLabel);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc1FirstLinkLabel);
            this._firstRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc2FirstLinkLabel);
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
            // _ipAddressPlc2FirstLinkControl
            // 
            this._ipAddressPlc2FirstLinkControl.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
            this._ipAddressPlc2FirstLinkControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc2FirstLinkControl, "_ipAddressPlc2FirstLinkControl");
            this._ipAddressPlc2FirstLinkControl.Name = "_ipAddressPlc2FirstLinkControl";
            this._ipAddressPlc2FirstLinkControl.ReadOnly = false;
            this._ipAddressPlc2FirstLinkControl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this.OnIpAddressPlc2FirstLinkFieldChanged);
            // 
            // _ipAddressPlc1FirstLinkControl
            // 
            this._ipAddressPlc1FirstLinkControl.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
            this._ipAddressPlc1FirstLinkControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc1FirstLinkControl, "_ipAddressPlc1FirstLinkControl");
            this._ipAddressPlc1FirstLinkControl.Name = "_ipAddressPlc1FirstLinkControl";
            this._ipAddressPlc1FirstLinkControl.ReadOnly = false;
            this._ipAddressPlc1FirstLinkControl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this.OnIpAddressPlc1FirstLinkFieldChanged);
            // 
            // _portFirstLinkTextBox
            // 
            resources.ApplyResources(this._portFirstLinkTextBox, "_portFirstLinkTextBox");
            this._portFirstLinkTextBox.Name = "_portFirstLinkTextBox";
            this._portFirstLinkTextBox.TextChanged += new System.EventHandler(this.OnPortFirstLinkTextBoxTextChanged);
            // 
            // _portFirstLinkLabel
            // 
            resources.ApplyResources(this._portFirstLinkLabel, "_portFirstLinkLabel");
            this._portFirstLinkLabel.Name = "_portFirstLinkLabel";
            // 
            // _ipAddressPlc1FirstLinkLabel
            // 
            resources.ApplyResources(this._ipAddressPlc1FirstLinkLabel, "_ipAddressPlc1FirstLinkLabel");
            this._ipAddressPlc1FirstLinkLabel.Name = "_ipAddressPlc1FirstLinkLabel";
            // 
            // _ipAddressPlc2FirstLinkLabel
            // 
            resources.ApplyResources(this._ipAddressPlc2FirstLinkLabel, "_ipAddressPlc2FirstLinkLabel");
            this._ipAddressPlc2FirstLinkLabel.Name = "_ipAddressPlc2FirstLinkLabel";
            // 
            // _secondRedundancyLinkGroupBox
            // 
            this._secondRedundancyLinkGroupBox.Controls.Add(this._btnGetAdapter4);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._btnGetAdapter3);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc2SecondLinkControl);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc1SecondLinkControl);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._portSecondLinkTextBox);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._portSecondLinkLabel);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc1SecondLinkLabel);
            this._secondRedundancyLinkGroupBox.Controls.Add(this._ipAddressPlc2SecondLinkLabel);
            resources.ApplyResources(this._secondRedundancyLinkGroupBox, "_secondRedundancyLinkGroupBox");
            this._secondRedundancyLinkGroupBox.Name = "_secondRedundancyLinkGroupBox";
            this._secondRedundancyLinkGroupBox.TabStop = false;
            // 
            // _btnGetAdapter4
            // 
            resources.ApplyResources(this._btnGetAdapter4, "_btnGetAdapter4");
            this._btnGetAdapter4.Name = "_btnGetAdapter4";
            this._btnGetAdapter4.UseVisualStyleBackColor = true;
            this._btnGetAdapter4.Click += new System.EventHandler(this.GetAdapter_Click);
            // 
            // _btnGetAdapter3
            // 
            resources.ApplyResources(this._btnGetAdapter3, "_btnGetAdapter3");
            this._btnGetAdapter3.Name = "_btnGetAdapter3";
            this._btnGetAdapter3.UseVisualStyleBackColor = true;
            this._btnGetAdapter3.Click += new System.EventHandler(this.GetAdapter_Click);
            // 
            // _ipAddressPlc2SecondLinkControl
            // 
            this._ipAddressPlc2SecondLinkControl.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
            this._ipAddressPlc2SecondLinkControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc2SecondLinkControl, "_ipAddressPlc2SecondLinkControl");
            this._ipAddressPlc2SecondLinkControl.Name = "_ipAddressPlc2SecondLinkControl";
            this._ipAddressPlc2SecondLinkControl.ReadOnly = false;
            this._ipAddressPlc2SecondLinkControl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this.OnIpAddressPlc2SecondLinkFieldChanged);
            // 
            // _ipAddressPlc1SecondLinkControl
            // 
            this._ipAddressPlc1SecondLinkControl.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
            this._ipAddressPlc1SecondLinkControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAddressPlc1SecondLinkControl, "_ipAddressPlc1SecondLinkControl");
            this._ipAddressPlc1SecondLinkControl.Name = "_ipAddressPlc1SecondLinkControl";
            this._ipAddressPlc1SecondLinkControl.ReadOnly = false;
            this._ipAddressPlc1SecondLinkControl.FieldChangedEvent += new System.EventHandler<PELTELOR.ElreVia.Controls.Controls.FieldChangedEventArgs>(this.OnIpAddressPlc1SecondLinkFieldChanged);
            // 
            // _portSecondLinkTextBox
            // 
            resources.ApplyResources(this._portSecondLinkTextBox, "_portSecondLinkTextBox");
            this._portSecondLinkTextBox.Name = "_portSecondLinkTextBox";
            this._portSecondLinkTextBox.TextChanged += new System.EventHandler(this.OnPortSecondLinkTextBoxTextChanged);
            // 
            // _portSecondLinkLabel
            // 
            resources.ApplyResources(this._portSecondLinkLabel, "_portSecondLinkLabel");
            this._portSecondLinkLabel.Name = "_portSecondLinkLabel";
            // 
            // _ipAddressPlc1SecondLinkLabel
            // 
            resources.ApplyResources(this._ipAddressPlc1SecondLinkLabel, "_ipAddressPlc1SecondLinkLabel");
            this._ipAddressPlc1SecondLinkLabel.Name = "_ipAddressPlc1SecondLinkLabel";
            // 
            // _ipAddressPlc2SecondLinkLabel
            // 
            resources.ApplyResources(this._ipAddressPlc2SecondLinkLabel, "_ipAddressPlc2SecondLinkLabel");
            this._ipAddressPlc2SecondLinkLabel.Name = "_ipAddressPlc2SecondLinkLabel";
            // 
            // _useSecondLinkCheckBox
            // 
            resources.ApplyResources(this._useSecondLinkCheckBox, "_useSecondLinkCheckBox");
            this._useSecondLinkCheckBox.Name = "_useSecondLinkCheckBox";
            this._useSecondLinkCheckBox.UseVisualStyleBackColor = true;
            this._useSecondLinkCheckBox.CheckedChanged += new System.EventHandler(this.OnUseSecondLinkCheckBoxChanged);
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            // 
            // RedundancyConnectionIPSettingsTab
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this._useSecondLinkCheckBox);
            this.Controls.Add(this._secondRedundancyLinkGroupBox);
            this.Controls.Add(this._firstRedundancyLinkGroupBox);
            this.Name = "RedundancyConnectionIPSettingsTab";
            this._firstRedundancyLinkGroupBox.ResumeLayout(false);
            this._firstRedundancyLinkGroupBox.PerformLayout();
            this._secondRedundancyLinkGroupBox.ResumeLayout(false);
            this._secondRedundancyLinkGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		private System.Windows.Forms.GroupBox _firstRedundancyLinkGroupBox;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressPlc2FirstLinkControl;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressPlc1FirstLinkControl;
        private System.Windows.Forms.TextBox _portFirstLinkTextBox;
        private System.Windows.Forms.Label _portFirstLinkLabel;
		private System.Windows.Forms.Label _ipAddressPlc1FirstLinkLabel;
		private System.Windows.Forms.Label _ipAddressPlc2FirstLinkLabel;
		private System.Windows.Forms.GroupBox _secondRedundancyLinkGroupBox;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressPlc2SecondLinkControl;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAddressPlc1SecondLinkControl;
		private System.Windows.Forms.TextBox _portSecondLinkTextBox;
		private System.Windows.Forms.Label _portSecondLinkLabel;
		private System.Windows.Forms.Label _ipAddressPlc1SecondLinkLabel;
		private System.Windows.Forms.Label _ipAddressPlc2SecondLinkLabel;
        private System.Windows.Forms.CheckBox _useSecondLinkCheckBox;
        private System.Windows.Forms.Button _btnGetAdapter1;
        private System.Windows.Forms.Button _btnGetAdapter2;
        private System.Windows.Forms.Button _btnGetAdapter4;
        private System.Windows.Forms.Button _btnGetAdapter3;
        private System.Windows.Forms.ErrorProvider errorProvider;
    }
}
