namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
	partial class IPParameterControl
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
          System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IPParameterControl));
          this._ipAdrCtrlGateway = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
          this.labelGateway = new System.Windows.Forms.Label();
          this._ipAdrCtrlSubnetMask = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
          this.labelSubnetMask = new System.Windows.Forms.Label();
          this.labelIPAddress = new System.Windows.Forms.Label();
          this._ipAdrCtrlAddress = new PELTELOR.ElreVia.Controls.Controls.IPAddressControl();
          this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
          ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
          this.SuspendLayout();
          // 
          // _ipAdrCtrlGateway
          // 
          this._ipAdrCtrlGateway.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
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
          // _ipAdrCtrlSubnetMask
          // 
          this._ipAdrCtrlSubnetMask.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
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
          this._ipAdrCtrlAddress.AddressBytes = new byte[] {
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0)),
        ((byte)(0))};
          this._ipAdrCtrlAddress.BackColor = System.Drawing.SystemColors.Window;
          resources.ApplyResources(this._ipAdrCtrlAddress, "_ipAdrCtrlAddress");
          this._ipAdrCtrlAddress.Name = "_ipAdrCtrlAddress";
          this._ipAdrCtrlAddress.ReadOnly = false;
          // 
          // errorProvider1
          // 
          this.errorProvider1.ContainerControl = this;
          // 
          // IPParameterControl
          // 
          this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
          this.Controls.Add(this._ipAdrCtrlGateway);
          this.Controls.Add(this.labelGateway);
          this.Controls.Add(this._ipAdrCtrlSubnetMask);
          this.Controls.Add(this.labelSubnetMask);
          this.Controls.Add(this.labelIPAddress);
          this.Controls.Add(this._ipAdrCtrlAddress);
          resources.ApplyResources(this, "$this");
          this.Name = "IPParameterControl";
          ((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
          this.ResumeLayout(false);
          this.PerformLayout();

		}

		#endregion

		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAdrCtrlGateway;
		private System.Windows.Forms.Label labelGateway;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAdrCtrlSubnetMask;
		private System.Windows.Forms.Label labelSubnetMask;
		private System.Windows.Forms.Label labelIPAddress;
		private PELTELOR.ElreVia.Controls.Controls.IPAddressControl _ipAdrCtrlAddress;
		private System.Windows.Forms.ErrorProvider errorProvider1;
	}
}
