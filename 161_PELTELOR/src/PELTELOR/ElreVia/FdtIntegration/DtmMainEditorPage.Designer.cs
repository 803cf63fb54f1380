namespace PELTELOR.ElreVia.FdtIntegration
{
	partial class DtmMainEditorPage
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DtmMainEditorPage));
			this._lbSlaveId = new System.Windows.Forms.Label();
			this._tbBusAddress = new System.Windows.Forms.TextBox();
			this._groupBoxDeviceInfo = new System.Windows.Forms.GroupBox();
			this._pictureBoxBusIcon = new System.Windows.Forms.PictureBox();
			this._lbDtmType = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.errorProvider1 = new System.Windows.Forms.ErrorProvider(this.components);
			this.groupBoxDtmInfo = new System.Windows.Forms.GroupBox();
			this._pictureBoxFdtIcon = new System.Windows.Forms.PictureBox();
			this._lbDtmVendor = new System.Windows.Forms.Label();
			this._lbDtmName = new System.Windows.Forms.Label();
			this._lbDtmVersion = new System.Windows.Forms.Label();
			this._lbFdtVersion = new System.Windows.Forms.Label();
			this.label9 = new System.Windows.Forms.Label();
			this.label11 = new System.Windows.Forms.Label();
			this.label12 = new System.Windows.Forms.Label();
			this.label13 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this._gbProgress = new System.Windows.Forms.GroupBox();
			this._lbCommDtm = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this._lbProgress = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this._lbState = new System.Windows.Forms.Label();
			this._addCtrlPanel = new System.Windows.Forms.Panel();
			this._groupBoxDeviceInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxBusIcon)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).BeginInit();
			this.groupBoxDtmInfo.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxFdtIcon)).BeginInit();
			this._gbProgress.SuspendLayout();
			this.SuspendLayout();
			// 
			// _lbSlaveId
			// 
			resources.ApplyResources(this._lbSlaveId, "_lbSlaveId");
			this._lbSlaveId.Name = "_lbSlaveId";
			// 
			// _tbBusAddress
			// 
			resources.ApplyResources(this._tbBusAddress, "_tbBusAddress");
			this._tbBusAddress.Name = "_tbBusAddress";
			this._tbBusAddress.TextChanged += new System.EventHandler(this._tbSlaveId_TextChanged);
			// 
			// _groupBoxDeviceInfo
			// 
			this._groupBoxDeviceInfo.Controls.Add(this._pictureBoxBusIcon);
			this._groupBoxDeviceInfo.Controls.Add(this._tbBusAddress);
			this._groupBoxDeviceInfo.Controls.Add(this._lbSlaveId);
			resources.ApplyResources(this._groupBoxDeviceInfo, "_groupBoxDeviceInfo");
			this._groupBoxDeviceInfo.Name = "_groupBoxDeviceInfo";
			this._groupBoxDeviceInfo.TabStop = false;
			// 
			// _pictureBoxBusIcon
			// 
			this._pictureBoxBusIcon.Image = global::PELTELOR.ElreVia.FdtIntegration.Properties.Resources.profibus_logo;
			resources.ApplyResources(this._pictureBoxBusIcon, "_pictureBoxBusIcon");
			this._pictureBoxBusIcon.Name = "_pictureBoxBusIcon";
			this._pictureBoxBusIcon.TabStop = false;
			// 
			// _lbDtmType
			// 
			resources.ApplyResources(this._lbDtmType, "_lbDtmType");
			this._lbDtmType.Name = "_lbDtmType";
			// 
			// label4
			// 
			resources.ApplyResources(this.label4, "label4");
			this.label4.Name = "label4";
			// 
			// errorProvider1
			// 
			this.errorProvider1.ContainerControl = this;
			// 
			// groupBoxDtmInfo
			// 
			this.groupBoxDtmInfo.Controls.Add(this._pictureBoxFdtIcon);
			this.groupBoxDtmInfo.Controls.Add(this._lbDtmVendor);
			this.groupBoxDtmInfo.Controls.Add(this._lbDtmName);
			this.groupBoxDtmInfo.Controls.Add(this._lbDtmVersion);
			this.groupBoxDtmInfo.Controls.Add(this._lbDtmType);
			this.groupBoxDtmInfo.Controls.Add(this._lbFdtVersion);
			this.groupBoxDtmInfo.Controls.Add(this.label9);
			this.groupBoxDtmInfo.Controls.Add(this.label11);
			this.groupBoxDtmInfo.Controls.Add(this.label12);
			this.groupBoxDtmInfo.Controls.Add(this.label4);
			this.groupBoxDtmInfo.Controls.Add(this.label13);
			resources.ApplyResources(this.groupBoxDtmInfo, "groupBoxDtmInfo");
			this.groupBoxDtmInfo.Name = "groupBoxDtmInfo";
			this.groupBoxDtmInfo.TabStop = false;
			// 
			// _pictureBoxFdtIcon
			// 
			this._pictureBoxFdtIcon.Image = global::PELTELOR.ElreVia.FdtIntegration.Properties.Resources.fdtgroup_logo1;
			resources.ApplyResources(this._pictureBoxFdtIcon, "_pictureBoxFdtIcon");
			this._pictureBoxFdtIcon.Name = "_pictureBoxFdtIcon";
			this._pictureBoxFdtIcon.TabStop = false;
			// 
			// _lbDtmVendor
			// 
			resources.ApplyResources(this._lbDtmVendor, "_lbDtmVendor");
			this._lbDtmVendor.Name = "_lbDtmVendor";
			// 
			// _lbDtmName
			// 
			resources.ApplyResources(this._lbDtmName, "_lbDtmName");
			this._lbDtmName.Name = "_lbDtmName";
			// 
			// _lbDtmVersion
			// 
			resources.ApplyResources(this._lbDtmVersion, "_lbDtmVersion");
			this._lbDtmVersion.Name = "_lbDtmVersion";
			// 
			// _lbFdtVersion
			// 
			resources.ApplyResources(this._lbFdtVersion, "_lbFdtVersion");
			this._lbFdtVersion.Name = "_lbFdtVersion";
			// 
			// label9
			// 
			resources.ApplyResources(this.label9, "label9");
			this.label9.Name = "label9";
			// 
			// label11
			// 
			resources.ApplyResources(this.label11, "label11");
			this.label11.Name = "label11";
			// 
			// label12
			// 
			resources.ApplyResources(this.label12, "label12");
			this.label12.Name = "label12";
			// 
			// label13
			// 
			resources.ApplyResources(this.label13, "label13");
			this.label13.Name = "label13";
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// _gbProgress
			// 
			this._gbProgress.Controls.Add(this._lbCommDtm);
			this._gbProgress.Controls.Add(this.label3);
			this._gbProgress.Controls.Add(this._lbProgress);
			this._gbProgress.Controls.Add(this.label2);
			this._gbProgress.Controls.Add(this.label1);
			this._gbProgress.Controls.Add(this._lbState);
			resources.ApplyResources(this._gbProgress, "_gbProgress");
			this._gbProgress.Name = "_gbProgress";
			this._gbProgress.TabStop = false;
			// 
			// _lbCommDtm
			// 
			resources.ApplyResources(this._lbCommDtm, "_lbCommDtm");
			this._lbCommDtm.Name = "_lbCommDtm";
			// 
			// label3
			// 
			resources.ApplyResources(this.label3, "label3");
			this.label3.Name = "label3";
			// 
			// _lbProgress
			// 
			resources.ApplyResources(this._lbProgress, "_lbProgress");
			this._lbProgress.Name = "_lbProgress";
			// 
			// label2
			// 
			resources.ApplyResources(this.label2, "label2");
			this.label2.Name = "label2";
			// 
			// _lbState
			// 
			resources.ApplyResources(this._lbState, "_lbState");
			this._lbState.Name = "_lbState";
			// 
			// _addCtrlPanel
			// 
			resources.ApplyResources(this._addCtrlPanel, "_addCtrlPanel");
			this._addCtrlPanel.Name = "_addCtrlPanel";
			// 
			// DtmMainEditorPage
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._addCtrlPanel);
			this.Controls.Add(this._gbProgress);
			this.Controls.Add(this.groupBoxDtmInfo);
			this.Controls.Add(this._groupBoxDeviceInfo);
			this.Name = "DtmMainEditorPage";
			this._groupBoxDeviceInfo.ResumeLayout(false);
			this._groupBoxDeviceInfo.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxBusIcon)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider1)).EndInit();
			this.groupBoxDtmInfo.ResumeLayout(false);
			this.groupBoxDtmInfo.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._pictureBoxFdtIcon)).EndInit();
			this._gbProgress.ResumeLayout(false);
			this._gbProgress.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.Label _lbSlaveId;
		private System.Windows.Forms.TextBox _tbBusAddress;
		private System.Windows.Forms.GroupBox _groupBoxDeviceInfo;
		private System.Windows.Forms.ErrorProvider errorProvider1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label _lbDtmType;
		private System.Windows.Forms.GroupBox groupBoxDtmInfo;
		private System.Windows.Forms.PictureBox _pictureBoxFdtIcon;
		private System.Windows.Forms.Label _lbDtmVendor;
		private System.Windows.Forms.Label _lbDtmName;
		private System.Windows.Forms.Label _lbDtmVersion;
		private System.Windows.Forms.Label _lbFdtVersion;
		private System.Windows.Forms.Label label9;
		private System.Windows.Forms.Label label11;
		private System.Windows.Forms.Label label12;
		private System.Windows.Forms.Label label13;
		private System.Windows.Forms.PictureBox _pictureBoxBusIcon;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.GroupBox _gbProgress;
		private System.Windows.Forms.Label _lbState;
		private System.Windows.Forms.Label _lbProgress;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.Label _lbCommDtm;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Panel _addCtrlPanel;
	}
}
