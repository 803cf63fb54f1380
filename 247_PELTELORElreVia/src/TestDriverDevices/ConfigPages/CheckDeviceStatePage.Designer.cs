namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
    partial class CheckDeviceStatePage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent ()
        {
            this.components = new System.ComponentModel.Container ();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager (typeof (CheckDeviceStatePage));
            this._selectDeviceGroupBox = new System.Windows.Forms.GroupBox ();
            this._selectDeviceTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel ();
            this._deviceLabel = new System.Windows.Forms.Label ();
            this._connectorLabel = new System.Windows.Forms.Label ();
            this._connectorTextBox = new System.Windows.Forms.TextBox ();
            this._connectorButton = new System.Windows.Forms.Button ();
            this._connectorNameLabel = new System.Windows.Forms.Label ();
            this._selectDeviceStateFlagsGroupBox = new System.Windows.Forms.GroupBox ();
            this._selectDeviceStateFlagsTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel ();
            this._flagDriverNotFoundCheckBox = new System.Windows.Forms.CheckBox ();
            this._flagModuleNotFoundCheckBox = new System.Windows.Forms.CheckBox ();
            this._flagModuleNotConfiguredCheckBox = new System.Windows.Forms.CheckBox ();
            this._flagModuleNotRunningCheckBox = new System.Windows.Forms.CheckBox ();
            this._flagBusErrorCheckBox = new System.Windows.Forms.CheckBox ();
            this._flagModuleErrorCheckBox = new System.Windows.Forms.CheckBox ();
            this._flagModuleDiagnosisAvailableCheckBox = new System.Windows.Forms.CheckBox ();
            this._flagRunningCheckBox = new System.Windows.Forms.CheckBox ();
            this._legendGroupBox = new System.Windows.Forms.GroupBox ();
            this._legendTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel ();
            this._flagNotRelevantReadOnlyCheckBox = new ReadOnlyCheckBox ();
            this._flagMustBeCheckedReadOnlyCheckBox = new ReadOnlyCheckBox ();
            this._flagMustNotBeCheckReadOnlyCheckBox = new ReadOnlyCheckBox ();
            this._timeoutGroupBox = new System.Windows.Forms.GroupBox ();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel ();
            this._useTimeoutCheckBox = new System.Windows.Forms.CheckBox ();
            this._timeoutNumericUpDown = new System.Windows.Forms.NumericUpDown ();
            this._timeoutUnitLabel = new System.Windows.Forms.Label ();
            this._errorProvider = new System.Windows.Forms.ErrorProvider (this.components);
            this._toolTip = new System.Windows.Forms.ToolTip (this.components);
            this._selectDeviceGroupBox.SuspendLayout ();
            this._selectDeviceTableLayoutPanel.SuspendLayout ();
            this._selectDeviceStateFlagsGroupBox.SuspendLayout ();
            this._selectDeviceStateFlagsTableLayoutPanel.SuspendLayout ();
            this._legendGroupBox.SuspendLayout ();
            this._legendTableLayoutPanel.SuspendLayout ();
            this._timeoutGroupBox.SuspendLayout ();
            this.flowLayoutPanel1.SuspendLayout ();
            ((System.ComponentModel.ISupportInitialize)(this._timeoutNumericUpDown)).BeginInit ();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit ();
            this.SuspendLayout ();
            // 
            // _selectDeviceGroupBox
            // 
            resources.ApplyResources (this._selectDeviceGroupBox, "_selectDeviceGroupBox");
            this._selectDeviceGroupBox.Controls.Add (this._selectDeviceTableLayoutPanel);
            this._selectDeviceGroupBox.Name = "_selectDeviceGroupBox";
            this._selectDeviceGroupBox.TabStop = false;
            // 
            // _selectDeviceTableLayoutPanel
            // 
            resources.ApplyResources (this._selectDeviceTableLayoutPanel, "_selectDeviceTableLayoutPanel");
            this._selectDeviceTableLayoutPanel.Controls.Add (this._deviceLabel, 0, 0);
            this._selectDeviceTableLayoutPanel.Controls.Add (this._connectorLabel, 0, 1);
            this._selectDeviceTableLayoutPanel.Controls.Add (this._connectorTextBox, 1, 1);
            this._selectDeviceTableLayoutPanel.Controls.Add (this._connectorButton, 2, 1);
            this._selectDeviceTableLayoutPanel.Controls.Add (this._connectorNameLabel, 1, 2);
            this._selectDeviceTableLayoutPanel.Name = "_selectDeviceTableLayoutPanel";
            // 
            // _deviceLabel
            // 
            resources.ApplyResources (this._deviceLabel, "_deviceLabel");
            this._deviceLabel.Name = "_deviceLabel";
            // 
            // _connectorLabel
            // 
            resources.ApplyResources (this._connectorLabel, "_connectorLabel");
            this._connectorLabel.Name = "_connectorLabel";
            // 
            // _connectorTextBox
            // 
            resources.ApplyResources (this._connectorTextBox, "_connectorTextBox");
            this._connectorTextBox.Name = "_connectorTextBox";
            this._connectorTextBox.TextChanged += new System.EventHandler (this._connectorTextBox_TextChanged);
            this._connectorTextBox.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _connectorButton
            // 
            resources.ApplyResources (this._connectorButton, "_connectorButton");
            this._connectorButton.Name = "_connectorButton";
            this._connectorButton.UseVisualStyleBackColor = true;
            this._connectorButton.Click += new System.EventHandler (this._connectorButton_Click);
            // 
            // _connectorNameLabel
            // 
            resources.ApplyResources (this._connectorNameLabel, "_connectorNameLabel");
            this._connectorNameLabel.Name = "_connectorNameLabel";
            // 
            // _selectDeviceStateFlagsGroupBox
            // 
            resources.ApplyResources (this._selectDeviceStateFlagsGroupBox, "_selectDeviceStateFlagsGroupBox");
            this._selectDeviceStateFlagsGroupBox.Controls.Add (this._selectDeviceStateFlagsTableLayoutPanel);
            this._selectDeviceStateFlagsGroupBox.Name = "_selectDeviceStateFlagsGroupBox";
            this._selectDeviceStateFlagsGroupBox.TabStop = false;
            // 
            // _selectDeviceStateFlagsTableLayoutPanel
            // 
            resources.ApplyResources (this._selectDeviceStateFlagsTableLayoutPanel, "_selectDeviceStateFlagsTableLayoutPanel");
            this._selectDeviceStateFlagsTableLayoutPanel.Controls.Add (this._flagDriverNotFoundCheckBox, 0, 1);
            this._selectDeviceStateFlagsTableLayoutPanel.Controls.Add (this._flagModuleNotFoundCheckBox, 0, 2);
            this._selectDeviceStateFlagsTableLayoutPanel.Controls.Add (this._flagModuleNotConfiguredCheckBox, 0, 3);
            this._selectDeviceStateFlagsTableLayoutPanel.Controls.Add (this._flagModuleNotRunningCheckBox, 1, 0);
            this._selectDeviceStateFlagsTableLayoutPanel.Controls.Add (this._flagBusErrorCheckBox, 1, 1);
            this._selectDeviceStateFlagsTableLayoutPanel.Controls.Add (this._flagModuleErrorCheckBox, 1, 2);
            this._selectDeviceStateFlagsTableLayoutPanel.Controls.Add (this._flagModuleDiagnosisAvailableCheckBox, 1, 3);
            this._selectDeviceStateFlagsTableLayoutPanel.Controls.Add (this._flagRunningCheckBox, 0, 0);
            this._selectDeviceStateFlagsTableLayoutPanel.Controls.Add (this._legendGroupBox, 2, 0);
            this._selectDeviceStateFlagsTableLayoutPanel.Name = "_selectDeviceStateFlagsTableLayoutPanel";
            // 
            // _flagDriverNotFoundCheckBox
            // 
            resources.ApplyResources (this._flagDriverNotFoundCheckBox, "_flagDriverNotFoundCheckBox");
            this._flagDriverNotFoundCheckBox.Checked = true;
            this._flagDriverNotFoundCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._flagDriverNotFoundCheckBox.Name = "_flagDriverNotFoundCheckBox";
            this._flagDriverNotFoundCheckBox.ThreeState = true;
            this._flagDriverNotFoundCheckBox.UseVisualStyleBackColor = true;
            this._flagDriverNotFoundCheckBox.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _flagModuleNotFoundCheckBox
            // 
            resources.ApplyResources (this._flagModuleNotFoundCheckBox, "_flagModuleNotFoundCheckBox");
            this._flagModuleNotFoundCheckBox.Checked = true;
            this._flagModuleNotFoundCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._flagModuleNotFoundCheckBox.Name = "_flagModuleNotFoundCheckBox";
            this._flagModuleNotFoundCheckBox.ThreeState = true;
            this._flagModuleNotFoundCheckBox.UseVisualStyleBackColor = true;
            this._flagModuleNotFoundCheckBox.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _flagModuleNotConfiguredCheckBox
            // 
            resources.ApplyResources (this._flagModuleNotConfiguredCheckBox, "_flagModuleNotConfiguredCheckBox");
            this._flagModuleNotConfiguredCheckBox.Checked = true;
            this._flagModuleNotConfiguredCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._flagModuleNotConfiguredCheckBox.Name = "_flagModuleNotConfiguredCheckBox";
            this._flagModuleNotConfiguredCheckBox.ThreeState = true;
            this._flagModuleNotConfiguredCheckBox.UseVisualStyleBackColor = true;
            this._flagModuleNotConfiguredCheckBox.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _flagModuleNotRunningCheckBox
            // 
            resources.ApplyResources (this._flagModuleNotRunningCheckBox, "_flagModuleNotRunningCheckBox");
            this._flagModuleNotRunningCheckBox.Checked = true;
            this._flagModuleNotRunningCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._flagModuleNotRunningCheckBox.Name = "_flagModuleNotRunningCheckBox";
            this._flagModuleNotRunningCheckBox.ThreeState = true;
            this._flagModuleNotRunningCheckBox.UseVisualStyleBackColor = true;
            this._flagModuleNotRunningCheckBox.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _flagBusErrorCheckBox
            // 
            resources.ApplyResources (this._flagBusErrorCheckBox, "_flagBusErrorCheckBox");
            this._flagBusErrorCheckBox.Checked = true;
            this._flagBusErrorCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._flagBusErrorCheckBox.Name = "_flagBusErrorCheckBox";
            this._flagBusErrorCheckBox.ThreeState = true;
            this._flagBusErrorCheckBox.UseVisualStyleBackColor = true;
            this._flagBusErrorCheckBox.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _flagModuleErrorCheckBox
            // 
            resources.ApplyResources (this._flagModuleErrorCheckBox, "_flagModuleErrorCheckBox");
            this._flagModuleErrorCheckBox.Checked = true;
            this._flagModuleErrorCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._flagModuleErrorCheckBox.Name = "_flagModuleErrorCheckBox";
            this._flagModuleErrorCheckBox.ThreeState = true;
            this._flagModuleErrorCheckBox.UseVisualStyleBackColor = true;
            this._flagModuleErrorCheckBox.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _flagModuleDiagnosisAvailableCheckBox
            // 
            resources.ApplyResources (this._flagModuleDiagnosisAvailableCheckBox, "_flagModuleDiagnosisAvailableCheckBox");
            this._flagModuleDiagnosisAvailableCheckBox.Checked = true;
            this._flagModuleDiagnosisAvailableCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._flagModuleDiagnosisAvailableCheckBox.Name = "_flagModuleDiagnosisAvailableCheckBox";
            this._flagModuleDiagnosisAvailableCheckBox.ThreeState = true;
            this._flagModuleDiagnosisAvailableCheckBox.UseVisualStyleBackColor = true;
            this._flagModuleDiagnosisAvailableCheckBox.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _flagRunningCheckBox
            // 
            resources.ApplyResources (this._flagRunningCheckBox, "_flagRunningCheckBox");
            this._flagRunningCheckBox.Checked = true;
            this._flagRunningCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._flagRunningCheckBox.Name = "_flagRunningCheckBox";
            this._flagRunningCheckBox.ThreeState = true;
            this._flagRunningCheckBox.UseVisualStyleBackColor = true;
            this._flagRunningCheckBox.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _legendGroupBox
            // 
            resources.ApplyResources (this._legendGroupBox, "_legendGroupBox");
            this._legendGroupBox.Controls.Add (this._legendTableLayoutPanel);
            this._legendGroupBox.Name = "_legendGroupBox";
            this._selectDeviceStateFlagsTableLayoutPanel.SetRowSpan (this._legendGroupBox, 4);
            this._legendGroupBox.TabStop = false;
            // 
            // _legendTableLayoutPanel
            // 
            resources.ApplyResources (this._legendTableLayoutPanel, "_legendTableLayoutPanel");
            this._legendTableLayoutPanel.BackColor = System.Drawing.SystemColors.Info;
            this._legendTableLayoutPanel.Controls.Add (this._flagNotRelevantReadOnlyCheckBox, 0, 0);
            this._legendTableLayoutPanel.Controls.Add (this._flagMustBeCheckedReadOnlyCheckBox, 0, 1);
            this._legendTableLayoutPanel.Controls.Add (this._flagMustNotBeCheckReadOnlyCheckBox, 0, 2);
            this._legendTableLayoutPanel.Name = "_legendTableLayoutPanel";
            // 
            // _flagNotRelevantReadOnlyCheckBox
            // 
            resources.ApplyResources (this._flagNotRelevantReadOnlyCheckBox, "_flagNotRelevantReadOnlyCheckBox");
            this._flagNotRelevantReadOnlyCheckBox.Checked = true;
            this._flagNotRelevantReadOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Indeterminate;
            this._flagNotRelevantReadOnlyCheckBox.Name = "_flagNotRelevantReadOnlyCheckBox";
            this._flagNotRelevantReadOnlyCheckBox.TabStop = false;
            this._flagNotRelevantReadOnlyCheckBox.ThreeState = true;
            this._flagNotRelevantReadOnlyCheckBox.UseVisualStyleBackColor = true;
            // 
            // _flagMustBeCheckedReadOnlyCheckBox
            // 
            resources.ApplyResources (this._flagMustBeCheckedReadOnlyCheckBox, "_flagMustBeCheckedReadOnlyCheckBox");
            this._flagMustBeCheckedReadOnlyCheckBox.Checked = true;
            this._flagMustBeCheckedReadOnlyCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._flagMustBeCheckedReadOnlyCheckBox.Name = "_flagMustBeCheckedReadOnlyCheckBox";
            this._flagMustBeCheckedReadOnlyCheckBox.TabStop = false;
            this._flagMustBeCheckedReadOnlyCheckBox.ThreeState = true;
            this._flagMustBeCheckedReadOnlyCheckBox.UseVisualStyleBackColor = true;
            // 
            // _flagMustNotBeCheckReadOnlyCheckBox
            // 
            resources.ApplyResources (this._flagMustNotBeCheckReadOnlyCheckBox, "_flagMustNotBeCheckReadOnlyCheckBox");
            this._flagMustNotBeCheckReadOnlyCheckBox.Name = "_flagMustNotBeCheckReadOnlyCheckBox";
            this._flagMustNotBeCheckReadOnlyCheckBox.TabStop = false;
            this._flagMustNotBeCheckReadOnlyCheckBox.ThreeState = true;
            this._flagMustNotBeCheckReadOnlyCheckBox.UseVisualStyleBackColor = true;
            // 
            // _timeoutGroupBox
            // 
            resources.ApplyResources (this._timeoutGroupBox, "_timeoutGroupBox");
            this._timeoutGroupBox.Controls.Add (this.flowLayoutPanel1);
            this._timeoutGroupBox.Name = "_timeoutGroupBox";
            this._timeoutGroupBox.TabStop = false;
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources (this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add (this._useTimeoutCheckBox);
            this.flowLayoutPanel1.Controls.Add (this._timeoutNumericUpDown);
            this.flowLayoutPanel1.Controls.Add (this._timeoutUnitLabel);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _useTimeoutCheckBox
            // 
            resources.ApplyResources (this._useTimeoutCheckBox, "_useTimeoutCheckBox");
            this._useTimeoutCheckBox.Name = "_useTimeoutCheckBox";
            this._useTimeoutCheckBox.UseVisualStyleBackColor = true;
            this._useTimeoutCheckBox.CheckedChanged += new System.EventHandler (this._useTimeoutCheckBox_CheckedChanged);
            this._useTimeoutCheckBox.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _timeoutNumericUpDown
            // 
            resources.ApplyResources (this._timeoutNumericUpDown, "_timeoutNumericUpDown");
            this._timeoutNumericUpDown.Maximum = new decimal (new int[] {
            1000000,
            0,
            0,
            0});
            this._timeoutNumericUpDown.Minimum = new decimal (new int[] {
            1,
            0,
            0,
            -2147483648});
            this._timeoutNumericUpDown.Name = "_timeoutNumericUpDown";
            this._timeoutNumericUpDown.Validating += new System.ComponentModel.CancelEventHandler (this.OnValidating_SaveAndValidate);
            // 
            // _timeoutUnitLabel
            // 
            resources.ApplyResources (this._timeoutUnitLabel, "_timeoutUnitLabel");
            this._timeoutUnitLabel.Name = "_timeoutUnitLabel";
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // CheckDeviceStatePage
            // 
            resources.ApplyResources (this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add (this._timeoutGroupBox);
            this.Controls.Add (this._selectDeviceStateFlagsGroupBox);
            this.Controls.Add (this._selectDeviceGroupBox);
            this.Name = "CheckDeviceStatePage";
            this._selectDeviceGroupBox.ResumeLayout (false);
            this._selectDeviceGroupBox.PerformLayout ();
            this._selectDeviceTableLayoutPanel.ResumeLayout (false);
            this._selectDeviceTableLayoutPanel.PerformLayout ();
            this._selectDeviceStateFlagsGroupBox.ResumeLayout (false);
            this._selectDeviceStateFlagsGroupBox.PerformLayout ();
            this._selectDeviceStateFlagsTableLayoutPanel.ResumeLayout (false);
            this._selectDeviceStateFlagsTableLayoutPanel.PerformLayout ();
            this._legendGroupBox.ResumeLayout (false);
            this._legendGroupBox.PerformLayout ();
            this._legendTableLayoutPanel.ResumeLayout (false);
            this._legendTableLayoutPanel.PerformLayout ();
            this._timeoutGroupBox.ResumeLayout (false);
            this._timeoutGroupBox.PerformLayout ();
            this.flowLayoutPanel1.ResumeLayout (false);
            this.flowLayoutPanel1.PerformLayout ();
            ((System.ComponentModel.ISupportInitialize)(this._timeoutNumericUpDown)).EndInit ();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit ();
            this.ResumeLayout (false);
            this.PerformLayout ();
        }

        #endregion

        private System.Windows.Forms.GroupBox _selectDeviceGroupBox;
        private System.Windows.Forms.TableLayoutPanel _selectDeviceTableLayoutPanel;
        private System.Windows.Forms.Label _deviceLabel;
        private System.Windows.Forms.Label _connectorLabel;
        private System.Windows.Forms.TextBox _connectorTextBox;
        private System.Windows.Forms.Button _connectorButton;
        private System.Windows.Forms.Label _connectorNameLabel;
        private System.Windows.Forms.GroupBox _selectDeviceStateFlagsGroupBox;
        private System.Windows.Forms.GroupBox _timeoutGroupBox;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TableLayoutPanel _selectDeviceStateFlagsTableLayoutPanel;
        private System.Windows.Forms.CheckBox _flagDriverNotFoundCheckBox;
        private System.Windows.Forms.CheckBox _flagModuleNotFoundCheckBox;
        private System.Windows.Forms.CheckBox _flagModuleNotConfiguredCheckBox;
        private System.Windows.Forms.CheckBox _flagModuleNotRunningCheckBox;
        private System.Windows.Forms.CheckBox _flagBusErrorCheckBox;
        private System.Windows.Forms.CheckBox _flagModuleErrorCheckBox;
        private System.Windows.Forms.CheckBox _flagModuleDiagnosisAvailableCheckBox;
        private System.Windows.Forms.CheckBox _flagRunningCheckBox;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.CheckBox _useTimeoutCheckBox;
        private System.Windows.Forms.NumericUpDown _timeoutNumericUpDown;
        private System.Windows.Forms.Label _timeoutUnitLabel;
        private System.Windows.Forms.GroupBox _legendGroupBox;
        private System.Windows.Forms.TableLayoutPanel _legendTableLayoutPanel;
        private ReadOnlyCheckBox _flagNotRelevantReadOnlyCheckBox;
        private ReadOnlyCheckBox _flagMustBeCheckedReadOnlyCheckBox;
        private ReadOnlyCheckBox _flagMustNotBeCheckReadOnlyCheckBox;
    }
}
