namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
	partial class AddDevicePage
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
		private void InitializeComponent() {
		this.components = new System.ComponentModel.Container();
		System.Windows.Forms.Label deviceIDLabel;
		System.Windows.Forms.Label deviceTypeLabel;
		System.Windows.Forms.Label deviceVersionLabel;
		System.Windows.Forms.Label parentLabel;
		System.Windows.Forms.Label deviceNameLabel;
		System.Windows.Forms.Label moduleIDLabel;
		this.deviceIDTextBox = new System.Windows.Forms.TextBox();
		this.addDeviceViewModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
		this.deviceVersionTextBox = new System.Windows.Forms.TextBox();
		this.parentTextBox = new System.Windows.Forms.TextBox();
		this.deviceNameTextBox = new System.Windows.Forms.TextBox();
		this.selectDeviceButton = new System.Windows.Forms.Button();
		this.currentPathButton = new System.Windows.Forms.Button();
		this.moduleIDTextBox = new System.Windows.Forms.TextBox();
		this.addRadioButton = new System.Windows.Forms.RadioButton();
		this.insertRadioButton = new System.Windows.Forms.RadioButton();
		this.insertPosTextBox = new System.Windows.Forms.TextBox();
		this.plugRadioButton = new System.Windows.Forms.RadioButton();
		this.plugPosTextTextBox = new System.Windows.Forms.TextBox();
		this.deviceTypeTextTextBox = new System.Windows.Forms.TextBox();
		this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
		this.addDeviceToolTip = new System.Windows.Forms.ToolTip(this.components);
		this.checkBox1 = new System.Windows.Forms.CheckBox();
		this.deviceInfoControl = new PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages.DeviceInfoControl();
		deviceIDLabel = new System.Windows.Forms.Label();
		deviceTypeLabel = new System.Windows.Forms.Label();
		deviceVersionLabel = new System.Windows.Forms.Label();
		parentLabel = new System.Windows.Forms.Label();
		deviceNameLabel = new System.Windows.Forms.Label();
		moduleIDLabel = new System.Windows.Forms.Label();
		((System.ComponentModel.ISupportInitialize)(this.addDeviceViewModelBindingSource)).BeginInit();
		((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
		this.SuspendLayout();
		// 
		// deviceIDLabel
		// 
		deviceIDLabel.AutoSize = true;
		deviceIDLabel.Location = new System.Drawing.Point(11, 189);
		deviceIDLabel.Name = "deviceIDLabel";
		deviceIDLabel.Size = new System.Drawing.Size(58, 13);
		deviceIDLabel.TabIndex = 10;
		deviceIDLabel.Text = "Device ID:";
		// 
		// deviceTypeLabel
		// 
		deviceTypeLabel.AutoSize = true;
		deviceTypeLabel.Location = new System.Drawing.Point(11, 214);
		deviceTypeLabel.Name = "deviceTypeLabel";
		deviceTypeLabel.Size = new System.Drawing.Size(71, 13);
		deviceTypeLabel.TabIndex = 13;
		deviceTypeLabel.Text = "Device Type:";
		// 
		// deviceVersionLabel
		// 
		deviceVersionLabel.AutoSize = true;
		deviceVersionLabel.Location = new System.Drawing.Point(11, 241);
		deviceVersionLabel.Name = "deviceVersionLabel";
		deviceVersionLabel.Size = new System.Drawing.Size(82, 13);
		deviceVersionLabel.TabIndex = 15;
		deviceVersionLabel.Text = "Device Version:";
		// 
		// parentLabel
		// 
		parentLabel.AutoSize = true;
		parentLabel.Location = new System.Drawing.Point(11, 54);
		parentLabel.Name = "parentLabel";
		parentLabel.Size = new System.Drawing.Size(41, 13);
		parentLabel.TabIndex = 2;
		parentLabel.Text = "Parent:";
		// 
		// deviceNameLabel
		// 
		deviceNameLabel.AutoSize = true;
		deviceNameLabel.Location = new System.Drawing.Point(11, 29);
		deviceNameLabel.Name = "deviceNameLabel";
		deviceNameLabel.Size = new System.Drawing.Size(75, 13);
		deviceNameLabel.TabIndex = 0;
		deviceNameLabel.Text = "Device Name:";
		// 
		// deviceIDTextBox
		// 
		this.deviceIDTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.deviceIDTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addDeviceViewModelBindingSource, "DeviceID", true));
		this.deviceIDTextBox.Location = new System.Drawing.Point(99, 186);
		this.deviceIDTextBox.Name = "deviceIDTextBox";
		this.deviceIDTextBox.Size = new System.Drawing.Size(184, 20);
		this.deviceIDTextBox.TabIndex = 11;
		// 
		// addDeviceViewModelBindingSource
		// 
		this.addDeviceViewModelBindingSource.DataSource = typeof(PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages.AddDeviceViewModel);
		// 
		// deviceVersionTextBox
		// 
		this.deviceVersionTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.deviceVersionTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addDeviceViewModelBindingSource, "DeviceVersion", true));
		this.deviceVersionTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Enabled", this.addDeviceViewModelBindingSource, "VersionEnabled", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
		this.deviceVersionTextBox.Location = new System.Drawing.Point(99, 238);
		this.deviceVersionTextBox.Name = "deviceVersionTextBox";
		this.deviceVersionTextBox.Size = new System.Drawing.Size(184, 20);
		this.deviceVersionTextBox.TabIndex = 16;
		// 
		// parentTextBox
		// 
		this.parentTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.parentTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addDeviceViewModelBindingSource, "Parent", true));
		this.parentTextBox.Location = new System.Drawing.Point(99, 51);
		this.parentTextBox.Name = "parentTextBox";
		this.parentTextBox.Size = new System.Drawing.Size(180, 20);
		this.parentTextBox.TabIndex = 3;
		// 
		// deviceNameTextBox
		// 
		this.deviceNameTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.deviceNameTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addDeviceViewModelBindingSource, "DeviceName", true));
		this.deviceNameTextBox.Location = new System.Drawing.Point(99, 26);
		this.deviceNameTextBox.Name = "deviceNameTextBox";
		this.deviceNameTextBox.Size = new System.Drawing.Size(180, 20);
		this.deviceNameTextBox.TabIndex = 1;
		// 
		// selectDeviceButton
		// 
		this.selectDeviceButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.selectDeviceButton.AutoSize = true;
		this.selectDeviceButton.Location = new System.Drawing.Point(289, 184);
		this.selectDeviceButton.Name = "selectDeviceButton";
		this.selectDeviceButton.Size = new System.Drawing.Size(26, 23);
		this.selectDeviceButton.TabIndex = 12;
		this.selectDeviceButton.Text = "...";
		this.selectDeviceButton.UseVisualStyleBackColor = true;
		this.selectDeviceButton.Click += new System.EventHandler(this.selectDeviceButton_Click);
		// 
		// currentPathButton
		// 
		this.currentPathButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
		this.currentPathButton.AutoSize = true;
		this.currentPathButton.Image = global::PELTELOR.ElreVia.TestDriverDeviceObject.Res.SelectedObject;
		this.currentPathButton.Location = new System.Drawing.Point(289, 49);
		this.currentPathButton.Name = "currentPathButton";
		this.currentPathButton.Size = new System.Drawing.Size(26, 23);
		this.currentPathButton.TabIndex = 4;
		this.addDeviceToolTip.SetToolTip(this.currentPathButton, "Use current selection.");
		this.currentPathButton.UseVisualStyleBackColor = true;
		this.currentPathButton.Click += new System.EventHandler(this.currentPathButton_Click);
		// 
		// moduleIDTextBox
		// 
		this.moduleIDTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.moduleIDTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addDeviceViewModelBindingSource, "ModuleID", true));
		this.moduleIDTextBox.Location = new System.Drawing.Point(99, 287);
		this.moduleIDTextBox.Name = "moduleIDTextBox";
		this.moduleIDTextBox.Size = new System.Drawing.Size(184, 20);
		this.moduleIDTextBox.TabIndex = 19;
		// 
		// moduleIDLabel
		// 
		moduleIDLabel.AutoSize = true;
		moduleIDLabel.Location = new System.Drawing.Point(11, 290);
		moduleIDLabel.Name = "moduleIDLabel";
		moduleIDLabel.Size = new System.Drawing.Size(59, 13);
		moduleIDLabel.TabIndex = 18;
		moduleIDLabel.Text = "Module ID:";
		// 
		// addRadioButton
		// 
		this.addRadioButton.AutoSize = true;
		this.addRadioButton.CausesValidation = false;
		this.addRadioButton.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.addDeviceViewModelBindingSource, "AddSelected", true));
		this.addRadioButton.Location = new System.Drawing.Point(14, 93);
		this.addRadioButton.Name = "addRadioButton";
		this.addRadioButton.Size = new System.Drawing.Size(44, 17);
		this.addRadioButton.TabIndex = 5;
		this.addRadioButton.TabStop = true;
		this.addRadioButton.Text = "Add";
		this.addRadioButton.UseVisualStyleBackColor = true;
		// 
		// insertRadioButton
		// 
		this.insertRadioButton.AutoSize = true;
		this.insertRadioButton.CausesValidation = false;
		this.insertRadioButton.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.addDeviceViewModelBindingSource, "InsertSelected", true));
		this.insertRadioButton.Location = new System.Drawing.Point(14, 117);
		this.insertRadioButton.Name = "insertRadioButton";
		this.insertRadioButton.Size = new System.Drawing.Size(62, 17);
		this.insertRadioButton.TabIndex = 6;
		this.insertRadioButton.TabStop = true;
		this.insertRadioButton.Text = "insert at";
		this.insertRadioButton.UseVisualStyleBackColor = true;
		// 
		// insertPosTextBox
		// 
		this.insertPosTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
		this.insertPosTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addDeviceViewModelBindingSource, "InsertPos", true));
		this.insertPosTextBox.Location = new System.Drawing.Point(99, 116);
		this.insertPosTextBox.Name = "insertPosTextBox";
		this.insertPosTextBox.Size = new System.Drawing.Size(184, 20);
		this.insertPosTextBox.TabIndex = 7;
		// 
		// plugRadioButton
		// 
		this.plugRadioButton.AutoSize = true;
		this.plugRadioButton.CausesValidation = false;
		this.plugRadioButton.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.addDeviceViewModelBindingSource, "PlugSelected", true));
		this.plugRadioButton.Location = new System.Drawing.Point(14, 141);
		this.plugRadioButton.Name = "plugRadioButton";
		this.plugRadioButton.Size = new System.Drawing.Size(73, 17);
		this.plugRadioButton.TabIndex = 8;
		this.plugRadioButton.TabStop = true;
		this.plugRadioButton.Text = "plugin pos";
		this.plugRadioButton.UseVisualStyleBackColor = true;
		// 
		// plugPosTextTextBox
		// 
		this.plugPosTextTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addDeviceViewModelBindingSource, "PlugPosText", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
		this.plugPosTextTextBox.Location = new System.Drawing.Point(99, 142);
		this.plugPosTextTextBox.Name = "plugPosTextTextBox";
		this.plugPosTextTextBox.Size = new System.Drawing.Size(100, 20);
		this.plugPosTextTextBox.TabIndex = 9;
		// 
		// deviceTypeTextTextBox
		// 
		this.deviceTypeTextTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this.addDeviceViewModelBindingSource, "DeviceTypeText", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
		this.deviceTypeTextTextBox.Location = new System.Drawing.Point(99, 211);
		this.deviceTypeTextTextBox.Name = "deviceTypeTextTextBox";
		this.deviceTypeTextTextBox.Size = new System.Drawing.Size(100, 20);
		this.deviceTypeTextTextBox.TabIndex = 14;
		// 
		// errorProvider
		// 
		this.errorProvider.ContainerControl = this;
		this.errorProvider.DataSource = this.addDeviceViewModelBindingSource;
		// 
		// checkBox1
		// 
		this.checkBox1.AutoSize = true;
		this.checkBox1.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this.addDeviceViewModelBindingSource, "NewestVersion", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
		this.checkBox1.Location = new System.Drawing.Point(99, 264);
		this.checkBox1.Name = "checkBox1";
		this.checkBox1.Size = new System.Drawing.Size(62, 17);
		this.checkBox1.TabIndex = 17;
		this.checkBox1.Text = "Newest";
		this.checkBox1.UseVisualStyleBackColor = true;
		// 
		// deviceInfoControl
		// 
		this.deviceInfoControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
		this.deviceInfoControl.Location = new System.Drawing.Point(14, 313);
		this.deviceInfoControl.Name = "deviceInfoControl";
		this.deviceInfoControl.Size = new System.Drawing.Size(301, 185);
		this.deviceInfoControl.TabIndex = 20;
		// 
		// AddDevicePage
		// 
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
		this.Controls.Add(this.checkBox1);
		this.Controls.Add(this.deviceTypeTextTextBox);
		this.Controls.Add(this.plugPosTextTextBox);
		this.Controls.Add(this.plugRadioButton);
		this.Controls.Add(this.insertPosTextBox);
		this.Controls.Add(this.insertRadioButton);
		this.Controls.Add(this.addRadioButton);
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
		this.Controls.Add(parentLabel);
		this.Controls.Add(this.parentTextBox);
		this.Name = "AddDevicePage";
		this.Size = new System.Drawing.Size(325, 518);
		((System.ComponentModel.ISupportInitialize)(this.addDeviceViewModelBindingSource)).EndInit();
		((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
		this.ResumeLayout(false);
		this.PerformLayout();

		}

		#endregion

		private System.Windows.Forms.TextBox deviceIDTextBox;
		private System.Windows.Forms.TextBox deviceVersionTextBox;
		private System.Windows.Forms.TextBox parentTextBox;
		private System.Windows.Forms.TextBox deviceNameTextBox;
		private System.Windows.Forms.Button selectDeviceButton;
		private PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages.DeviceInfoControl deviceInfoControl;
		private System.Windows.Forms.Button currentPathButton;
		private System.Windows.Forms.TextBox moduleIDTextBox;
		private System.Windows.Forms.RadioButton addRadioButton;
		private System.Windows.Forms.RadioButton insertRadioButton;
		private System.Windows.Forms.TextBox insertPosTextBox;
		private System.Windows.Forms.RadioButton plugRadioButton;
		private System.Windows.Forms.BindingSource addDeviceViewModelBindingSource;
		private System.Windows.Forms.TextBox plugPosTextTextBox;
		private System.Windows.Forms.TextBox deviceTypeTextTextBox;
		private System.Windows.Forms.ErrorProvider errorProvider;
		private System.Windows.Forms.ToolTip addDeviceToolTip;
		private System.Windows.Forms.CheckBox checkBox1;
}
}
