namespace PELTELOR.ElreVia.ProfinetIO
{
    partial class PNIODeviceIdentificationPage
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PNIODeviceIdentificationPage));
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._ipAdrCtrlGateway = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this.labelGateway = new System.Windows.Forms.Label();
            this._tbMACAdr = new System.Windows.Forms.TextBox();
            this._lblMACAddress = new System.Windows.Forms.Label();
            this._tbStationName = new System.Windows.Forms.TextBox();
            this.labelStationName = new System.Windows.Forms.Label();
            this._ipAdrCtrlSubnetMask = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this.labelSubnetMask = new System.Windows.Forms.Label();
            this.labelIPAddress = new System.Windows.Forms.Label();
            this._ipAdrCtrlAddress = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._watchdogGroup = new System.Windows.Forms.GroupBox();
            this._ckbWdControl = new System.Windows.Forms.CheckBox();
            this._wdTimeLabel = new System.Windows.Forms.Label();
            this._numWdTime = new System.Windows.Forms.NumericUpDown();
            this.errorProvider1 = new System.Windows.Forms.ErrorProvider();
            this._AddressGroup = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this._LastIPAddressControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this._DefaultGatewayControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this.label1 = new System.Windows.Forms.Label();
            this._DefaultSubnetMaskControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this._FirstIPAddressControl = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
            this.pictureBox = new System.Windows.Forms.PictureBox();
            this.groupBox1.SuspendLayout();
            this._watchdogGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numWdTime)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
            this._AddressGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._ipAdrCtrlGateway);
            this.groupBox1.Controls.Add(this.labelGateway);
            this.groupBox1.Controls.Add(this._tbMACAdr);
            this.groupBox1.Controls.Add(this._lblMACAddress);
            this.groupBox1.Controls.Add(this._tbStationName);
            this.groupBox1.Controls.Add(this.labelStationName);
            this.groupBox1.Controls.Add(this._ipAdrCtrlSubnetMask);
            this.groupBox1.Controls.Add(this.labelSubnetMask);
            this.groupBox1.Controls.Add(this.labelIPAddress);
            this.groupBox1.Controls.Add(this._ipAdrCtrlAddress);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // _ipAdrCtrlGateway
            // 
            this._ipAdrCtrlGateway.AddressBytes = new byte[4];
            this._ipAdrCtrlGateway.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAdrCtrlGateway, "_ipAdrCtrlGateway");
            this._ipAdrCtrlGateway.Name = "_ipAdrCtrlGateway";
            this._ipAdrCtrlGateway.ReadOnly = false;
            // 
            // labelGateway
            // 
            resources.ApplyResources(this.labelGateway, "labelGateway");
            this.labelGateway.Name = "labelGateway";
            // 
            // _tbMACAdr
            // 
            resources.ApplyResources(this._tbMACAdr, "_tbMACAdr");
            this._tbMACAdr.Name = "_tbMACAdr";
            this._tbMACAdr.ReadOnly = true;
            // 
            // _lblMACAddress
            // 
            resources.ApplyResources(this._lblMACAddress, "_lblMACAddress");
            this._lblMACAddress.Name = "_lblMACAddress";
            // 
            // _tbStationName
            // 
            resources.ApplyResources(this._tbStationName, "_tbStationName");
            this._tbStationName.Name = "_tbStationName";
            // 
            // labelStationName
            // 
            resources.ApplyResources(this.labelStationName, "labelStationName");
            this.labelStationName.Name = "labelStationName";
            // 
            // _ipAdrCtrlSubnetMask
            // 
            this._ipAdrCtrlSubnetMask.AddressBytes = new byte[4];
            this._ipAdrCtrlSubnetMask.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAdrCtrlSubnetMask, "_ipAdrCtrlSubnetMask");
            this._ipAdrCtrlSubnetMask.Name = "_ipAdrCtrlSubnetMask";
            this._ipAdrCtrlSubnetMask.ReadOnly = false;
            // 
            // labelSubnetMask
            // 
            resources.ApplyResources(this.labelSubnetMask, "labelSubnetMask");
            this.labelSubnetMask.Name = "labelSubnetMask";
            // 
            // labelIPAddress
            // 
            resources.ApplyResources(this.labelIPAddress, "labelIPAddress");
            this.labelIPAddress.Name = "labelIPAddress";
            // 
            // _ipAdrCtrlAddress
            // 
            this._ipAdrCtrlAddress.AddressBytes = new byte[4];
            this._ipAdrCtrlAddress.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._ipAdrCtrlAddress, "_ipAdrCtrlAddress");
            this._ipAdrCtrlAddress.Name = "_ipAdrCtrlAddress";
            this._ipAdrCtrlAddress.ReadOnly = false;
            // 
            // _watchdogGroup
            // 
            this._watchdogGroup.Controls.Add(this._ckbWdControl);
            this._watchdogGroup.Controls.Add(this._wdTimeLabel);
            this._watchdogGroup.Controls.Add(this._numWdTime);
            this._watchdogGroup.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this._watchdogGroup, "_watchdogGroup");
            this._watchdogGroup.Name = "_watchdogGroup";
            this._watchdogGroup.TabStop = false;
            // 
            // _ckbWdControl
            // 
            resources.ApplyResources(this._ckbWdControl, "_ckbWdControl");
            this._ckbWdControl.Name = "_ckbWdControl";
            this._ckbWdControl.CheckedChanged += new System.EventHandler(this._ckbWdControl_CheckedChanged);
            // 
            // _wdTimeLabel
            // 
            resources.ApplyResources(this._wdTimeLabel, "_wdTimeLabel");
            this._wdTimeLabel.Name = "_wdTimeLabel";
            // 
            // _numWdTime
            // 
            this._numWdTime.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            resources.ApplyResources(this._numWdTime, "_numWdTime");
            this._numWdTime.Maximum = new decimal(new int[] {
            655350,
            0,
            0,
            0});
            this._numWdTime.Minimum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._numWdTime.Name = "_numWdTime";
            this._numWdTime.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // errorProvider1
            // 
            this.errorProvider1.ContainerControl = this;
            // 
            // _AddressGroup
            // 
            this._AddressGroup.Controls.Add(this.label2);
            this._AddressGroup.Controls.Add(this._LastIPAddressControl);
            this._AddressGroup.Controls.Add(this._DefaultGatewayControl);
            this._AddressGroup.Controls.Add(this.label1);
            this._AddressGroup.Controls.Add(this._DefaultSubnetMaskControl);
            this._AddressGroup.Controls.Add(this.label4);
            this._AddressGroup.Controls.Add(this.label5);
            this._AddressGroup.Controls.Add(this._FirstIPAddressControl);
            resources.ApplyResources(this._AddressGroup, "_AddressGroup");
            this._AddressGroup.Name = "_AddressGroup";
            this._AddressGroup.TabStop = false;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _LastIPAddressControl
            // 
            this._LastIPAddressControl.AddressBytes = new byte[4];
            this._LastIPAddressControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._LastIPAddressControl, "_LastIPAddressControl");
            this._LastIPAddressControl.Name = "_LastIPAddressControl";
            this._LastIPAddressControl.ReadOnly = false;
            // 
            // _DefaultGatewayControl
            // 
            this._DefaultGatewayControl.AddressBytes = new byte[4];
            this._DefaultGatewayControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._DefaultGatewayControl, "_DefaultGatewayControl");
            this._DefaultGatewayControl.Name = "_DefaultGatewayControl";
            this._DefaultGatewayControl.ReadOnly = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _DefaultSubnetMaskControl
            // 
            this._DefaultSubnetMaskControl.AddressBytes = new byte[4];
            this._DefaultSubnetMaskControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._DefaultSubnetMaskControl, "_DefaultSubnetMaskControl");
            this._DefaultSubnetMaskControl.Name = "_DefaultSubnetMaskControl";
            this._DefaultSubnetMaskControl.ReadOnly = false;
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _FirstIPAddressControl
            // 
            this._FirstIPAddressControl.AddressBytes = new byte[4];
            this._FirstIPAddressControl.BackColor = System.Drawing.SystemColors.Window;
            resources.ApplyResources(this._FirstIPAddressControl, "_FirstIPAddressControl");
            this._FirstIPAddressControl.Name = "_FirstIPAddressControl";
            this._FirstIPAddressControl.ReadOnly = false;
            // 
            // pictureBox
            // 
            resources.ApplyResources(this.pictureBox, "pictureBox");
            this.pictureBox.Image = Images.Logo;
            this.pictureBox.Name = "pictureBox";
            this.pictureBox.TabStop = false;
            // 
            // PNIODeviceIdentificationPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.pictureBox);
            this.Controls.Add(this._AddressGroup);
            this.Controls.Add(this._watchdogGroup);
            this.Controls.Add(this.groupBox1);
            this.Name = "PNIODeviceIdentificationPage";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this._watchdogGroup.ResumeLayout(false);
            this._watchdogGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._numWdTime)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
            this._AddressGroup.ResumeLayout(false);
            this._AddressGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBox1;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAdrCtrlGateway;
        private System.Windows.Forms.TextBox _tbMACAdr;
        private System.Windows.Forms.Label _lblMACAddress;
        private System.Windows.Forms.TextBox _tbStationName;
        private System.Windows.Forms.Label labelStationName;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAdrCtrlSubnetMask;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAdrCtrlAddress;
        private System.Windows.Forms.Label labelGateway;
        private System.Windows.Forms.Label labelSubnetMask;
        private System.Windows.Forms.Label labelIPAddress;
        private System.Windows.Forms.GroupBox _watchdogGroup;
        private System.Windows.Forms.CheckBox _ckbWdControl;
        private System.Windows.Forms.Label _wdTimeLabel;
        private System.Windows.Forms.NumericUpDown _numWdTime;
        private System.Windows.Forms.ErrorProvider errorProvider1;
        private System.Windows.Forms.GroupBox _AddressGroup;
        private System.Windows.Forms.Label label2;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _LastIPAddressControl;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _DefaultGatewayControl;
        private System.Windows.Forms.Label label1;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _DefaultSubnetMaskControl;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _FirstIPAddressControl;
        private System.Windows.Forms.PictureBox pictureBox;
    }
}
