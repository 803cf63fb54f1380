namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
	partial class UpdateDevicePage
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
			System.Windows.Forms.Label deviceIDLabel;
			System.Windows.Forms.Label deviceTypeLabel;
			System.Windows.Forms.Label deviceVersionLabel;
			System.Windows.Forms.Label deviceNameLabel;
			System.Windows.Forms.Label moduleIDLabel;
			this.components = new System.ComponentModel.Container();
			this.deviceInfoControl = new PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages.DeviceInfoControl();
			this.deviceIDTextBox = new System.Windows.Forms.TextBox();
			this.updateDeviceModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
			this.deviceVersionTextBox = new System.Windows.Forms.TextBox();
			this.deviceNameTextBox = new System.Windows.Forms.TextBox();
			this.selectDeviceButton = new System.Windows.Forms.Button();
			this.currentPathButton = new System.Windows.Forms.Button();
			this.moduleIDTextBox = new System.Windows.Forms.TextBox();
			this.newestVersionCheckBox = new System.Windows.Forms.CheckBox();
			this.deviceTypeTextBox = new System.Windows.Forms.TextBox();
			this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.updateDevicePageToolTip = new System.Windows.Forms.ToolTip(this.components);
			deviceIDLabel = new System.Windows.Forms.Label();
			deviceTypeLabel = new System.Windows.Forms.Label();
			deviceVersionLabel = new System.Windows.Forms.Label();
			deviceNameLabel = new System.Windows.Forms.Label();
			moduleIDLabel = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.updateDeviceModelBindingSource)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// deviceIDLabel
			// 
			deviceIDLabel.AutoSize = true;
			deviceIDLabel.Location = new System.Drawing.Point(11, 67);
			deviceIDLabel.Name = "deviceIDLabel";
			deviceIDLabel.Size = new System.Drawing.Size(58, 13);
			deviceIDLabel.TabIndex = 1;
			deviceIDLabel.Text = "Device ID:";
			// 
			// deviceTypeLabel
			// 
			deviceTypeLabel.AutoSize = true;
			deviceTypeLabel.Location = new System.Drawing.Point(11, 92);
			deviceTypeLabel.Name = "deviceTypeLabel";
			deviceTypeLabel.Size = new System.Drawing.Size(71, 13);
			deviceTypeLabel.TabIndex = 3;
			deviceTypeLabel.Text = "Device Type:";
			// 
			// deviceVersionLabel
			// 
			deviceVersionLabel.AutoSize = true;
			deviceVersionLabel.Location = new System.Drawing.Point(11, 119);
			deviceVersionLabel.Name = "deviceVersionLabel";
			deviceVersionLabel.Size = new System.Drawing.Size(82, 13);
			deviceVersionLabel.TabIndex = 5;
			deviceVersionLabel.Text = "Device Version:";
			// 
			// deviceNameLabel
			// 
			deviceNameLabel.AutoSize = true;
			deviceNameLabel.Location = new System.Drawing.Point(11, 29);
			deviceNameLabel.Name = "deviceNameLabel";
			deviceNameLabel.Size = new System.Drawing.Size(69, 13);
			deviceNameLabel.TabIndex = 8;
			deviceNameLabel.Text = "Device Path:";
			// 
			// moduleIDLabel
			// 
			moduleIDLabel.AutoSize = true;
			moduleIDLabel.Location = new System.Drawing.Point(11, 175);
			moduleIDLabel.Name = "moduleIDLabel";
			moduleIDLabel.Size = new System.Drawing.Size(59, 13);
			moduleIDLabel.TabIndex = 13;
			moduleIDLabel.Text = "Module ID:";
			// 
			// deviceInfoControl
			// 
			this.deviceInfoControl.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right));
			this.deviceInfoControl.Location = new System.Drawing.Point(14, 198);
			this.deviceInfoControl.Name = "deviceInfoControl";
			this.deviceInfoControl.Size = new System.Drawing.Size(288, 210);
			this.deviceInfoControl.TabIndex = 11;
			// 
			// deviceIDTextBox
			// 
			this.deviceIDTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.deviceIDTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.updateDeviceModelBindingSource, "DeviceID", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.deviceIDTextBox.Location = new System.Drawing.Point(99, 64);
			this.deviceIDTextBox.Name = "deviceIDTextBox";
			this.deviceIDTextBox.Size = new System.Drawing.Size(167, 20);
			this.deviceIDTextBox.TabIndex = 2;
			// 
			// updateDeviceModelBindingSource
			// 
			this.updateDeviceModelBindingSource.DataSource = typeof(PELTELOR.ElreVia.TestDriverDeviceObject.UpdateDeviceModel);
			// 
			// deviceVersionTextBox
			// 
			this.deviceVersionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.deviceVersionTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.updateDeviceModelBindingSource, "DeviceVersion", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.deviceVersionTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.updateDeviceModelBindingSource, "IsVersionEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.deviceVersionTextBox.Location = new System.Drawing.Point(99, 116);
			this.deviceVersionTextBox.Name = "deviceVersionTextBox";
			this.deviceVersionTextBox.Size = new System.Drawing.Size(167, 20);
			this.deviceVersionTextBox.TabIndex = 5;
			// 
			// deviceNameTextBox
			// 
			this.deviceNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.deviceNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.updateDeviceModelBindingSource, "DeviceName", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.deviceNameTextBox.Location = new System.Drawing.Point(99, 26);
			this.deviceNameTextBox.Name = "deviceNameTextBox";
			this.deviceNameTextBox.Size = new System.Drawing.Size(167, 20);
			this.deviceNameTextBox.TabIndex = 0;
			// 
			// selectDeviceButton
			// 
			this.selectDeviceButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.selectDeviceButton.AutoSize = true;
			this.selectDeviceButton.Location = new System.Drawing.Point(272, 62);
			this.selectDeviceButton.Name = "selectDeviceButton";
			this.selectDeviceButton.Size = new System.Drawing.Size(30, 23);
			this.selectDeviceButton.TabIndex = 3;
			this.selectDeviceButton.Text = "...";
			this.selectDeviceButton.UseVisualStyleBackColor = true;
			this.selectDeviceButton.Click += new System.EventHandler(this.selectDeviceButton_Click);
			// 
			// currentPathButton
			// 
			this.currentPathButton.Anchor = ((System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.currentPathButton.AutoSize = true;
			this.currentPathButton.Image = global::PELTELOR.ElreVia.TestDriverDeviceObject.Res.SelectedObject;
			this.currentPathButton.Location = new System.Drawing.Point(272, 24);
			this.currentPathButton.Name = "currentPathButton";
			this.currentPathButton.Size = new System.Drawing.Size(30, 23);
			this.currentPathButton.TabIndex = 1;
			this.updateDevicePageToolTip.SetToolTip(this.currentPathButton, "Use the device currently selected.");
			this.currentPathButton.UseVisualStyleBackColor = true;
			this.currentPathButton.Click += new System.EventHandler(this.currentPathButton_Click);
			// 
			// moduleIDTextBox
			// 
			this.moduleIDTextBox.Anchor = ((System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.moduleIDTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.updateDeviceModelBindingSource, "ModuleID", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.moduleIDTextBox.Location = new System.Drawing.Point(99, 172);
			this.moduleIDTextBox.Name = "moduleIDTextBox";
			this.moduleIDTextBox.Size = new System.Drawing.Size(167, 20);
			this.moduleIDTextBox.TabIndex = 7;
			// 
			// newestVersionCheckBox
			// 
			this.newestVersionCheckBox.AutoSize = true;
			this.newestVersionCheckBox.DataBindings.Add(new System.Windows.Forms.Binding("CheckState", this.updateDeviceModelBindingSource, "NewestVersion", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.newestVersionCheckBox.Location = new System.Drawing.Point(99, 142);
			this.newestVersionCheckBox.Name = "newestVersionCheckBox";
			this.newestVersionCheckBox.Size = new System.Drawing.Size(62, 17);
			this.newestVersionCheckBox.TabIndex = 6;
			this.newestVersionCheckBox.Text = "Newest";
			// 
			// deviceTypeTextBox
			// 
			this.deviceTypeTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.updateDeviceModelBindingSource, "DeviceTypeText", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
			this.deviceTypeTextBox.Location = new System.Drawing.Point(99, 89);
			this.deviceTypeTextBox.Name = "deviceTypeTextBox";
			this.deviceTypeTextBox.Size = new System.Drawing.Size(100, 20);
			this.deviceTypeTextBox.TabIndex = 4;
			// 
			// errorProvider
			// 
			this.errorProvider.ContainerControl = this;
			this.errorProvider.DataSource = this.updateDeviceModelBindingSource;
			// 
			// UpdateDevicePage
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.deviceTypeTextBox);
			this.Controls.Add(this.newestVersionCheckBox);
			this.Controls.Add(moduleIDLabel);
			this.Controls.Add(this.moduleIDTextBox);
			this.Controls.Add(this.currentPathButton);
			this.Controls.Add(this.deviceInfoControl);
			this.Controls.Add(this.selectDeviceButton);
			this.Controls.Add(deviceNameLabel);
			this.Controls.Add(this.deviceNameTextBox);
			this.Controls.Add(deviceIDLabel);
			this.Controls.Add(this.deviceIDTextBox);
			this.Controls.Add(deviceTypeLabel);
			this.Controls.Add(deviceVersionLabel);
			this.Controls.Add(this.deviceVersionTextBox);
			this.Name = "UpdateDevicePage";
			this.Size = new System.Drawing.Size(305, 428);
			((System.ComponentModel.ISupportInitialize)(this.updateDeviceModelBindingSource)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion
		private System.Windows.Forms.TextBox deviceIDTextBox;
		private System.Windows.Forms.TextBox deviceVersionTextBox;
		private System.Windows.Forms.TextBox deviceNameTextBox;
		private System.Windows.Forms.Button selectDeviceButton;
		private DeviceInfoControl deviceInfoControl;
		private System.Windows.Forms.Button currentPathButton;
		private System.Windows.Forms.TextBox moduleIDTextBox;
		private System.Windows.Forms.BindingSource updateDeviceModelBindingSource;
		private System.Windows.Forms.CheckBox newestVersionCheckBox;
		private System.Windows.Forms.TextBox deviceTypeTextBox;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.ToolTip updateDevicePageToolTip;
	}
}
