namespace PELTELOR.ElreVia.TestDriverDevices.ConfigPages
{
	partial class DeviceParameterControl
	{
		private System.ComponentModel.IContainer components;

		#region Component Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DeviceParameterControl));
			this._sourceGroupBox = new System.Windows.Forms.GroupBox();
			this._sourceTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._pathLabel = new System.Windows.Forms.Label();
			this._parameterTypeLabel = new System.Windows.Forms.Label();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this._deviceParameterRadioButton = new System.Windows.Forms.RadioButton();
			this._hostParameterRadioButton = new System.Windows.Forms.RadioButton();
			this._chooseParameterButton = new System.Windows.Forms.Button();
			this._hostParameterGroupBox = new System.Windows.Forms.GroupBox();
			this._hostParameterTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._connectorIdNumericUpDown = new System.Windows.Forms.NumericUpDown();
			this._connectorIdLabel = new System.Windows.Forms.Label();
			this._connectorNameLabel = new System.Windows.Forms.Label();
			this._connectorComboBox = new System.Windows.Forms.ComboBox();
			this._parameterGroupBox = new System.Windows.Forms.GroupBox();
			this._parameterTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this._parameterNameLabel = new System.Windows.Forms.Label();
			this._parameterIdLabel = new System.Windows.Forms.Label();
			this._parameterNameComboBox = new System.Windows.Forms.ComboBox();
			this._parameterIdTextBox = new System.Windows.Forms.TextBox();
			this._subelementGroupBox = new System.Windows.Forms.GroupBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this._subelementNameLabel = new System.Windows.Forms.Label();
			this._subelementIdLabel = new System.Windows.Forms.Label();
			this._subelementNameComboBox = new System.Windows.Forms.ComboBox();
			this._subelementIdTextBox = new System.Windows.Forms.TextBox();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._sourceGroupBox.SuspendLayout();
			this._sourceTableLayoutPanel.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this._hostParameterGroupBox.SuspendLayout();
			this._hostParameterTableLayoutPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._connectorIdNumericUpDown)).BeginInit();
			this._parameterGroupBox.SuspendLayout();
			this._parameterTableLayoutPanel.SuspendLayout();
			this._subelementGroupBox.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.SuspendLayout();
			// 
			// _sourceGroupBox
			// 
			resources.ApplyResources(this._sourceGroupBox, "_sourceGroupBox");
			this._sourceGroupBox.Controls.Add(this._sourceTableLayoutPanel);
			this._sourceGroupBox.Name = "_sourceGroupBox";
			this._sourceGroupBox.TabStop = false;
			// 
			// _sourceTableLayoutPanel
			// 
			resources.ApplyResources(this._sourceTableLayoutPanel, "_sourceTableLayoutPanel");
			this._sourceTableLayoutPanel.Controls.Add(this._pathLabel, 0, 0);
			this._sourceTableLayoutPanel.Controls.Add(this._parameterTypeLabel, 0, 2);
			this._sourceTableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 1, 2);
			this._sourceTableLayoutPanel.Controls.Add(this._chooseParameterButton, 1, 1);
			this._sourceTableLayoutPanel.Name = "_sourceTableLayoutPanel";
			// 
			// _pathLabel
			// 
			resources.ApplyResources(this._pathLabel, "_pathLabel");
			this._pathLabel.Name = "_pathLabel";
			// 
			// _parameterTypeLabel
			// 
			resources.ApplyResources(this._parameterTypeLabel, "_parameterTypeLabel");
			this._parameterTypeLabel.Name = "_parameterTypeLabel";
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
			this.flowLayoutPanel1.Controls.Add(this._deviceParameterRadioButton);
			this.flowLayoutPanel1.Controls.Add(this._hostParameterRadioButton);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// _deviceParameterRadioButton
			// 
			resources.ApplyResources(this._deviceParameterRadioButton, "_deviceParameterRadioButton");
			this._deviceParameterRadioButton.Name = "_deviceParameterRadioButton";
			this._deviceParameterRadioButton.TabStop = true;
			this._deviceParameterRadioButton.UseVisualStyleBackColor = true;
			this._deviceParameterRadioButton.CheckedChanged += new System.EventHandler(this.ParameterRadioButtons_CheckedChanged);
			this._deviceParameterRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
			// 
			// _hostParameterRadioButton
			// 
			resources.ApplyResources(this._hostParameterRadioButton, "_hostParameterRadioButton");
			this._hostParameterRadioButton.Name = "_hostParameterRadioButton";
			this._hostParameterRadioButton.TabStop = true;
			this._hostParameterRadioButton.UseVisualStyleBackColor = true;
			this._hostParameterRadioButton.CheckedChanged += new System.EventHandler(this.ParameterRadioButtons_CheckedChanged);
			this._hostParameterRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
			// 
			// _chooseParameterButton
			// 
			resources.ApplyResources(this._chooseParameterButton, "_chooseParameterButton");
			this._chooseParameterButton.Name = "_chooseParameterButton";
			this._chooseParameterButton.UseVisualStyleBackColor = true;
			this._chooseParameterButton.Click += new System.EventHandler(this._chooseParameterButton_Click);
			// 
			// _hostParameterGroupBox
			// 
			resources.ApplyResources(this._hostParameterGroupBox, "_hostParameterGroupBox");
			this._hostParameterGroupBox.Controls.Add(this._hostParameterTableLayoutPanel);
			this._hostParameterGroupBox.Name = "_hostParameterGroupBox";
			this._hostParameterGroupBox.TabStop = false;
			// 
			// _hostParameterTableLayoutPanel
			// 
			resources.ApplyResources(this._hostParameterTableLayoutPanel, "_hostParameterTableLayoutPanel");
			this._hostParameterTableLayoutPanel.Controls.Add(this._connectorIdNumericUpDown, 3, 0);
			this._hostParameterTableLayoutPanel.Controls.Add(this._connectorIdLabel, 2, 0);
			this._hostParameterTableLayoutPanel.Controls.Add(this._connectorNameLabel, 0, 0);
			this._hostParameterTableLayoutPanel.Controls.Add(this._connectorComboBox, 1, 0);
			this._hostParameterTableLayoutPanel.Name = "_hostParameterTableLayoutPanel";
			// 
			// _connectorIdNumericUpDown
			// 
			resources.ApplyResources(this._connectorIdNumericUpDown, "_connectorIdNumericUpDown");
			this._connectorIdNumericUpDown.Maximum = new decimal(new int[] { 2147483647, 0, 0, 0 });
			this._connectorIdNumericUpDown.Minimum = new decimal(new int[] { -2147483648, 0, 0, -2147483648 });
			this._connectorIdNumericUpDown.Name = "_connectorIdNumericUpDown";
			this._connectorIdNumericUpDown.ValueChanged += new System.EventHandler(this._connectorIdNumericUpDown_ValueChanged);
			this._connectorIdNumericUpDown.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
			// 
			// _connectorIdLabel
			// 
			resources.ApplyResources(this._connectorIdLabel, "_connectorIdLabel");
			this._connectorIdLabel.Name = "_connectorIdLabel";
			// 
			// _connectorNameLabel
			// 
			resources.ApplyResources(this._connectorNameLabel, "_connectorNameLabel");
			this._connectorNameLabel.Name = "_connectorNameLabel";
			// 
			// _connectorComboBox
			// 
			resources.ApplyResources(this._connectorComboBox, "_connectorComboBox");
			this._connectorComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._connectorComboBox.FormattingEnabled = true;
			this._connectorComboBox.Name = "_connectorComboBox";
			this._connectorComboBox.SelectedValueChanged += new System.EventHandler(this._connectorComboBox_SelectedValueChanged);
			// 
			// _parameterGroupBox
			// 
			resources.ApplyResources(this._parameterGroupBox, "_parameterGroupBox");
			this._parameterGroupBox.Controls.Add(this._parameterTableLayoutPanel);
			this._parameterGroupBox.Name = "_parameterGroupBox";
			this._parameterGroupBox.TabStop = false;
			// 
			// _parameterTableLayoutPanel
			// 
			resources.ApplyResources(this._parameterTableLayoutPanel, "_parameterTableLayoutPanel");
			this._parameterTableLayoutPanel.Controls.Add(this._parameterNameLabel, 0, 0);
			this._parameterTableLayoutPanel.Controls.Add(this._parameterIdLabel, 2, 0);
			this._parameterTableLayoutPanel.Controls.Add(this._parameterNameComboBox, 1, 0);
			this._parameterTableLayoutPanel.Controls.Add(this._parameterIdTextBox, 3, 0);
			this._parameterTableLayoutPanel.Name = "_parameterTableLayoutPanel";
			// 
			// _parameterNameLabel
			// 
			resources.ApplyResources(this._parameterNameLabel, "_parameterNameLabel");
			this._parameterNameLabel.Name = "_parameterNameLabel";
			// 
			// _parameterIdLabel
			// 
			resources.ApplyResources(this._parameterIdLabel, "_parameterIdLabel");
			this._parameterIdLabel.Name = "_parameterIdLabel";
			// 
			// _parameterNameComboBox
			// 
			resources.ApplyResources(this._parameterNameComboBox, "_parameterNameComboBox");
			this._parameterNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._parameterNameComboBox.FormattingEnabled = true;
			this._parameterNameComboBox.Name = "_parameterNameComboBox";
			this._parameterNameComboBox.SelectedIndexChanged += new System.EventHandler(this._parameterNameComboBox_SelectedIndexChanged);
			// 
			// _parameterIdTextBox
			// 
			resources.ApplyResources(this._parameterIdTextBox, "_parameterIdTextBox");
			this._parameterIdTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this._parameterIdTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
			this._parameterIdTextBox.Name = "_parameterIdTextBox";
			this._parameterIdTextBox.TextChanged += new System.EventHandler(this._parameterIdTextBox_TextChanged);
			this._parameterIdTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
			// 
			// _subelementGroupBox
			// 
			resources.ApplyResources(this._subelementGroupBox, "_subelementGroupBox");
			this._subelementGroupBox.Controls.Add(this.tableLayoutPanel1);
			this._subelementGroupBox.Name = "_subelementGroupBox";
			this._subelementGroupBox.TabStop = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._subelementNameLabel, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this._subelementIdLabel, 2, 0);
			this.tableLayoutPanel1.Controls.Add(this._subelementNameComboBox, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._subelementIdTextBox, 3, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// _subelementNameLabel
			// 
			resources.ApplyResources(this._subelementNameLabel, "_subelementNameLabel");
			this._subelementNameLabel.Name = "_subelementNameLabel";
			// 
			// _subelementIdLabel
			// 
			resources.ApplyResources(this._subelementIdLabel, "_subelementIdLabel");
			this._subelementIdLabel.Name = "_subelementIdLabel";
			// 
			// _subelementNameComboBox
			// 
			resources.ApplyResources(this._subelementNameComboBox, "_subelementNameComboBox");
			this._subelementNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this._subelementNameComboBox.FormattingEnabled = true;
			this._subelementNameComboBox.Name = "_subelementNameComboBox";
			this._subelementNameComboBox.SelectedValueChanged += new System.EventHandler(this._subelementNameComboBox_SelectedValueChanged);
			// 
			// _subelementIdTextBox
			// 
			resources.ApplyResources(this._subelementIdTextBox, "_subelementIdTextBox");
			this._subelementIdTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this._subelementIdTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
			this._subelementIdTextBox.Name = "_subelementIdTextBox";
			this._subelementIdTextBox.TextChanged += new System.EventHandler(this._subelementIdTextBox_TextChanged);
			this._subelementIdTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating);
			// 
			// _errorProvider
			// 
			this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
			this._errorProvider.ContainerControl = this;
			// 
			// DeviceParameterControl
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this._subelementGroupBox);
			this.Controls.Add(this._parameterGroupBox);
			this.Controls.Add(this._hostParameterGroupBox);
			this.Controls.Add(this._sourceGroupBox);
			this.Name = "DeviceParameterControl";
			this._sourceGroupBox.ResumeLayout(false);
			this._sourceGroupBox.PerformLayout();
			this._sourceTableLayoutPanel.ResumeLayout(false);
			this._sourceTableLayoutPanel.PerformLayout();
			this.flowLayoutPanel1.ResumeLayout(false);
			this.flowLayoutPanel1.PerformLayout();
			this._hostParameterGroupBox.ResumeLayout(false);
			this._hostParameterGroupBox.PerformLayout();
			this._hostParameterTableLayoutPanel.ResumeLayout(false);
			this._hostParameterTableLayoutPanel.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._connectorIdNumericUpDown)).EndInit();
			this._parameterGroupBox.ResumeLayout(false);
			this._parameterGroupBox.PerformLayout();
			this._parameterTableLayoutPanel.ResumeLayout(false);
			this._parameterTableLayoutPanel.PerformLayout();
			this._subelementGroupBox.ResumeLayout(false);
			this._subelementGroupBox.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private System.Windows.Forms.GroupBox _sourceGroupBox;
		private System.Windows.Forms.GroupBox _hostParameterGroupBox;
		private System.Windows.Forms.GroupBox _parameterGroupBox;
		private System.Windows.Forms.GroupBox _subelementGroupBox;
		private System.Windows.Forms.TableLayoutPanel _sourceTableLayoutPanel;
		private System.Windows.Forms.Label _pathLabel;
		private System.Windows.Forms.Label _parameterTypeLabel;
		private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
		private System.Windows.Forms.RadioButton _deviceParameterRadioButton;
		private System.Windows.Forms.RadioButton _hostParameterRadioButton;
		private System.Windows.Forms.Button _chooseParameterButton;
		private System.Windows.Forms.TableLayoutPanel _hostParameterTableLayoutPanel;
		private System.Windows.Forms.Label _connectorIdLabel;
		private System.Windows.Forms.Label _connectorNameLabel;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.NumericUpDown _connectorIdNumericUpDown;
		private System.Windows.Forms.ComboBox _connectorComboBox;
		private System.Windows.Forms.TableLayoutPanel _parameterTableLayoutPanel;
		private System.Windows.Forms.Label _parameterIdLabel;
		private System.Windows.Forms.Label _parameterNameLabel;
		private System.Windows.Forms.ComboBox _parameterNameComboBox;
		private System.Windows.Forms.TextBox _parameterIdTextBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.Label _subelementIdLabel;
		private System.Windows.Forms.Label _subelementNameLabel;
		private System.Windows.Forms.ComboBox _subelementNameComboBox;
		private System.Windows.Forms.TextBox _subelementIdTextBox;
	}
}
