namespace PELTELOR.ElreVia.TestDriverDeviceObject.EditorPages
{
    partial class UpdateParameterPage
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
            APEnvironment.Engine.Projects.PrimaryProjectSwitched -= Projects_PrimaryProjectSwitched;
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
            System.Windows.Forms.Label deviceLabel;
            System.Windows.Forms.Label paramIDLabel;
            System.Windows.Forms.Label valueLabel;
            System.Windows.Forms.Label connectorIDLabel;
            System.Windows.Forms.Label _subElementIdLabel;
            this._deviceTextBox = new System.Windows.Forms.TextBox();
            this._parameterTestModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.valueTextBox = new System.Windows.Forms.TextBox();
            this._timeoutParameterTestModelBindingSource = new System.Windows.Forms.BindingSource(this.components);
            this.currentPathButton = new System.Windows.Forms.Button();
            this._hostRadioButton = new System.Windows.Forms.RadioButton();
            this._deviceRadioButton = new System.Windows.Forms.RadioButton();
            this._connectorIDNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._connectorsComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._paramIDTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._parametersComboBox = new System.Windows.Forms.ComboBox();
            this.updateParamGroupBox = new System.Windows.Forms.GroupBox();
            this.updateOnlineGroupBox = new System.Windows.Forms.GroupBox();
            this._updateValueTextBox = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.checkOnlineGroupBox = new System.Windows.Forms.GroupBox();
            this._timeoutNumericUpDown = new System.Windows.Forms.NumericUpDown();
            this._expectedValueTextBox = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this.updateParameterToolTip = new System.Windows.Forms.ToolTip(this.components);
            this._hostConnectorGroupBox = new System.Windows.Forms.GroupBox();
            this._subElementGroupBox = new System.Windows.Forms.GroupBox();
            this._subElementIdTextBox = new System.Windows.Forms.TextBox();
            this._subElementNameLabel = new System.Windows.Forms.Label();
            this._subElementNameComboBox = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            deviceLabel = new System.Windows.Forms.Label();
            paramIDLabel = new System.Windows.Forms.Label();
            valueLabel = new System.Windows.Forms.Label();
            connectorIDLabel = new System.Windows.Forms.Label();
            _subElementIdLabel = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._parameterTestModelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._timeoutParameterTestModelBindingSource)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._connectorIDNumericUpDown)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.updateParamGroupBox.SuspendLayout();
            this.updateOnlineGroupBox.SuspendLayout();
            this.checkOnlineGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._timeoutNumericUpDown)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).BeginInit();
            this._hostConnectorGroupBox.SuspendLayout();
            this._subElementGroupBox.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // deviceLabel
            // 
            deviceLabel.AutoSize = true;
            deviceLabel.Location = new System.Drawing.Point(9, 22);
            deviceLabel.Name = "deviceLabel";
            deviceLabel.Size = new System.Drawing.Size(32, 13);
            deviceLabel.TabIndex = 0;
            deviceLabel.Text = "Path:";
            // 
            // paramIDLabel
            // 
            paramIDLabel.AutoSize = true;
            paramIDLabel.Location = new System.Drawing.Point(9, 22);
            paramIDLabel.Name = "paramIDLabel";
            paramIDLabel.Size = new System.Drawing.Size(21, 13);
            paramIDLabel.TabIndex = 2;
            paramIDLabel.Text = "ID:";
            // 
            // valueLabel
            // 
            valueLabel.AutoSize = true;
            valueLabel.Location = new System.Drawing.Point(6, 22);
            valueLabel.Name = "valueLabel";
            valueLabel.Size = new System.Drawing.Size(37, 13);
            valueLabel.TabIndex = 4;
            valueLabel.Text = "Value:";
            // 
            // connectorIDLabel
            // 
            connectorIDLabel.AutoSize = true;
            connectorIDLabel.Location = new System.Drawing.Point(9, 21);
            connectorIDLabel.Name = "connectorIDLabel";
            connectorIDLabel.Size = new System.Drawing.Size(73, 13);
            connectorIDLabel.TabIndex = 15;
            connectorIDLabel.Text = "Connector ID:";
            // 
            // _subElementIdLabel
            // 
            _subElementIdLabel.AutoSize = true;
            _subElementIdLabel.Location = new System.Drawing.Point(9, 22);
            _subElementIdLabel.Name = "_subElementIdLabel";
            _subElementIdLabel.Size = new System.Drawing.Size(21, 13);
            _subElementIdLabel.TabIndex = 2;
            _subElementIdLabel.Text = "ID:";
            // 
            // _deviceTextBox
            // 
            this._deviceTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._deviceTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._parameterTestModelBindingSource, "DevicePath", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._deviceTextBox.Location = new System.Drawing.Point(100, 19);
            this._deviceTextBox.Name = "_deviceTextBox";
            this._deviceTextBox.Size = new System.Drawing.Size(276, 20);
            this._deviceTextBox.TabIndex = 1;
            this._deviceTextBox.Validated += new System.EventHandler(this._deviceTextBox_Validated);
            // 
            // _parameterTestModelBindingSource
            // 
            this._parameterTestModelBindingSource.DataSource = typeof(ParameterTestModel);
            // 
            // valueTextBox
            // 
            this.valueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.valueTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._parameterTestModelBindingSource, "Value", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this.valueTextBox.Location = new System.Drawing.Point(97, 19);
            this.valueTextBox.Name = "valueTextBox";
            this.valueTextBox.Size = new System.Drawing.Size(308, 20);
            this.valueTextBox.TabIndex = 5;
            // 
            // _timeoutParameterTestModelBindingSource
            // 
            this._timeoutParameterTestModelBindingSource.DataSource = typeof(TimeoutParameterTestModel);
            // 
            // currentPathButton
            // 
            this.currentPathButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.currentPathButton.AutoSize = true;
            this.currentPathButton.Image = global::PELTELOR.ElreVia.TestDriverDeviceObject.Res.SelectedObject;
            this.currentPathButton.Location = new System.Drawing.Point(382, 17);
            this.currentPathButton.Name = "currentPathButton";
            this.currentPathButton.Size = new System.Drawing.Size(25, 23);
            this.currentPathButton.TabIndex = 13;
            this.updateParameterToolTip.SetToolTip(this.currentPathButton, "Use the device currently selected.");
            this.currentPathButton.UseVisualStyleBackColor = true;
            this.currentPathButton.Click += new System.EventHandler(this.currentPathButton_Click);
            // 
            // _hostRadioButton
            // 
            this._hostRadioButton.AutoSize = true;
            this._hostRadioButton.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._parameterTestModelBindingSource, "IsHostParameter", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._hostRadioButton.Location = new System.Drawing.Point(200, 45);
            this._hostRadioButton.Name = "_hostRadioButton";
            this._hostRadioButton.Size = new System.Drawing.Size(166, 17);
            this._hostRadioButton.TabIndex = 14;
            this._hostRadioButton.TabStop = true;
            this._hostRadioButton.Text = "Host Parameter (only devices)";
            this._hostRadioButton.UseVisualStyleBackColor = true;
            this._hostRadioButton.CheckedChanged += new System.EventHandler(this._deviceOrHostRadioButton_CheckedChanged);
            // 
            // _deviceRadioButton
            // 
            this._deviceRadioButton.AutoSize = true;
            this._deviceRadioButton.DataBindings.Add(new System.Windows.Forms.Binding("Checked", this._parameterTestModelBindingSource, "IsDeviceParameter", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._deviceRadioButton.Location = new System.Drawing.Point(12, 45);
            this._deviceRadioButton.Name = "_deviceRadioButton";
            this._deviceRadioButton.Size = new System.Drawing.Size(110, 17);
            this._deviceRadioButton.TabIndex = 15;
            this._deviceRadioButton.TabStop = true;
            this._deviceRadioButton.Text = "Device Parameter";
            this._deviceRadioButton.UseVisualStyleBackColor = true;
            this._deviceRadioButton.CheckedChanged += new System.EventHandler(this._deviceOrHostRadioButton_CheckedChanged);
            // 
            // _connectorIDNumericUpDown
            // 
            this._connectorIDNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._parameterTestModelBindingSource, "ConnectorID", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._connectorIDNumericUpDown.Location = new System.Drawing.Point(100, 19);
            this._connectorIDNumericUpDown.Maximum = new decimal(new int[] {
            2147483647,
            0,
            0,
            0});
            this._connectorIDNumericUpDown.Minimum = new decimal(new int[] {
            -2147483648,
            0,
            0,
            -2147483648});
            this._connectorIDNumericUpDown.Name = "_connectorIDNumericUpDown";
            this._connectorIDNumericUpDown.Size = new System.Drawing.Size(91, 20);
            this._connectorIDNumericUpDown.TabIndex = 16;
            this._connectorIDNumericUpDown.ValueChanged += new System.EventHandler(this._connectorIDNumericUpDown_ValueChanged);
            // 
            // _connectorsComboBox
            // 
            this._connectorsComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._connectorsComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._connectorsComboBox.FormattingEnabled = true;
            this._connectorsComboBox.Location = new System.Drawing.Point(265, 18);
            this._connectorsComboBox.Name = "_connectorsComboBox";
            this._connectorsComboBox.Size = new System.Drawing.Size(142, 21);
            this._connectorsComboBox.TabIndex = 17;
            this._connectorsComboBox.SelectedValueChanged += new System.EventHandler(this._connectorsComboBox_SelectedValueChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(197, 21);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(59, 13);
            this.label1.TabIndex = 18;
            this.label1.Text = "Connector:";
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this._deviceRadioButton);
            this.groupBox1.Controls.Add(this._hostRadioButton);
            this.groupBox1.Controls.Add(this.currentPathButton);
            this.groupBox1.Controls.Add(deviceLabel);
            this.groupBox1.Controls.Add(this._deviceTextBox);
            this.groupBox1.Location = new System.Drawing.Point(3, 3);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(413, 69);
            this.groupBox1.TabIndex = 19;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Parameter source (device or explicit connector)";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this._paramIDTextBox);
            this.groupBox2.Controls.Add(this.label2);
            this.groupBox2.Controls.Add(this._parametersComboBox);
            this.groupBox2.Controls.Add(paramIDLabel);
            this.groupBox2.Location = new System.Drawing.Point(3, 134);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(413, 50);
            this.groupBox2.TabIndex = 20;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Parameter";
            // 
            // _paramIDTextBox
            // 
            this._paramIDTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._paramIDTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this._paramIDTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._parameterTestModelBindingSource, "ParamID", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._paramIDTextBox.Location = new System.Drawing.Point(100, 19);
            this._paramIDTextBox.Name = "_paramIDTextBox";
            this._paramIDTextBox.Size = new System.Drawing.Size(91, 20);
            this._paramIDTextBox.TabIndex = 8;
            this._paramIDTextBox.TextChanged += new System.EventHandler(this._paramIDTextBox_TextChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(197, 22);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(38, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Name:";
            // 
            // _parametersComboBox
            // 
            this._parametersComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._parametersComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._parametersComboBox.Location = new System.Drawing.Point(265, 19);
            this._parametersComboBox.Name = "_parametersComboBox";
            this._parametersComboBox.Size = new System.Drawing.Size(142, 21);
            this._parametersComboBox.TabIndex = 5;
            this._parametersComboBox.SelectedValueChanged += new System.EventHandler(this._parametersComboBox_SelectedValueChanged);
            // 
            // updateParamGroupBox
            // 
            this.updateParamGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.updateParamGroupBox.Controls.Add(this.valueTextBox);
            this.updateParamGroupBox.Controls.Add(valueLabel);
            this.updateParamGroupBox.Location = new System.Drawing.Point(3, 246);
            this.updateParamGroupBox.Name = "updateParamGroupBox";
            this.updateParamGroupBox.Size = new System.Drawing.Size(413, 50);
            this.updateParamGroupBox.TabIndex = 0;
            this.updateParamGroupBox.TabStop = false;
            this.updateParamGroupBox.Text = "Update Parameter";
            this.updateParamGroupBox.Visible = false;
            // 
            // updateOnlineGroupBox
            // 
            this.updateOnlineGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.updateOnlineGroupBox.Controls.Add(this._updateValueTextBox);
            this.updateOnlineGroupBox.Controls.Add(this.label7);
            this.updateOnlineGroupBox.Location = new System.Drawing.Point(3, 383);
            this.updateOnlineGroupBox.Name = "updateOnlineGroupBox";
            this.updateOnlineGroupBox.Size = new System.Drawing.Size(413, 50);
            this.updateOnlineGroupBox.TabIndex = 2;
            this.updateOnlineGroupBox.TabStop = false;
            this.updateOnlineGroupBox.Text = "Update Online Parameter";
            // 
            // _updateValueTextBox
            // 
            this._updateValueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._updateValueTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._parameterTestModelBindingSource, "Value", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._updateValueTextBox.Location = new System.Drawing.Point(97, 19);
            this._updateValueTextBox.Name = "_updateValueTextBox";
            this._updateValueTextBox.Size = new System.Drawing.Size(308, 20);
            this._updateValueTextBox.TabIndex = 2;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(6, 22);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(37, 13);
            this.label7.TabIndex = 0;
            this.label7.Text = "Value:";
            // 
            // checkOnlineGroupBox
            // 
            this.checkOnlineGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.checkOnlineGroupBox.Controls.Add(this._timeoutNumericUpDown);
            this.checkOnlineGroupBox.Controls.Add(this._expectedValueTextBox);
            this.checkOnlineGroupBox.Controls.Add(this.label5);
            this.checkOnlineGroupBox.Controls.Add(this.label4);
            this.checkOnlineGroupBox.Location = new System.Drawing.Point(3, 302);
            this.checkOnlineGroupBox.Name = "checkOnlineGroupBox";
            this.checkOnlineGroupBox.Size = new System.Drawing.Size(413, 75);
            this.checkOnlineGroupBox.TabIndex = 1;
            this.checkOnlineGroupBox.TabStop = false;
            this.checkOnlineGroupBox.Text = "Check Online Parameter";
            // 
            // _timeoutNumericUpDown
            // 
            this._timeoutNumericUpDown.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._timeoutNumericUpDown.DataBindings.Add(new System.Windows.Forms.Binding("Value", this._timeoutParameterTestModelBindingSource, "Timeout", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._timeoutNumericUpDown.Increment = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this._timeoutNumericUpDown.Location = new System.Drawing.Point(97, 45);
            this._timeoutNumericUpDown.Maximum = new decimal(new int[] {
            3600000,
            0,
            0,
            0});
            this._timeoutNumericUpDown.Name = "_timeoutNumericUpDown";
            this._timeoutNumericUpDown.Size = new System.Drawing.Size(308, 20);
            this._timeoutNumericUpDown.TabIndex = 3;
            // 
            // _expectedValueTextBox
            // 
            this._expectedValueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._expectedValueTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._parameterTestModelBindingSource, "Value", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._expectedValueTextBox.Location = new System.Drawing.Point(97, 19);
            this._expectedValueTextBox.Name = "_expectedValueTextBox";
            this._expectedValueTextBox.Size = new System.Drawing.Size(308, 20);
            this._expectedValueTextBox.TabIndex = 2;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(6, 47);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(48, 13);
            this.label5.TabIndex = 1;
            this.label5.Text = "Timeout:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(6, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(85, 13);
            this.label4.TabIndex = 0;
            this.label4.Text = "Expected Value:";
            // 
            // errorProvider
            // 
            this.errorProvider.ContainerControl = this;
            this.errorProvider.DataSource = this._parameterTestModelBindingSource;
            // 
            // _hostConnectorGroupBox
            // 
            this._hostConnectorGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._hostConnectorGroupBox.Controls.Add(this.label1);
            this._hostConnectorGroupBox.Controls.Add(connectorIDLabel);
            this._hostConnectorGroupBox.Controls.Add(this._connectorIDNumericUpDown);
            this._hostConnectorGroupBox.Controls.Add(this._connectorsComboBox);
            this._hostConnectorGroupBox.Location = new System.Drawing.Point(3, 78);
            this._hostConnectorGroupBox.Name = "_hostConnectorGroupBox";
            this._hostConnectorGroupBox.Size = new System.Drawing.Size(413, 50);
            this._hostConnectorGroupBox.TabIndex = 22;
            this._hostConnectorGroupBox.TabStop = false;
            this._hostConnectorGroupBox.Text = "Host Parameter Connector";
            // 
            // _subElementGroupBox
            // 
            this._subElementGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._subElementGroupBox.Controls.Add(this._subElementIdTextBox);
            this._subElementGroupBox.Controls.Add(this._subElementNameLabel);
            this._subElementGroupBox.Controls.Add(this._subElementNameComboBox);
            this._subElementGroupBox.Controls.Add(_subElementIdLabel);
            this._subElementGroupBox.Location = new System.Drawing.Point(3, 190);
            this._subElementGroupBox.Name = "_subElementGroupBox";
            this._subElementGroupBox.Size = new System.Drawing.Size(413, 50);
            this._subElementGroupBox.TabIndex = 21;
            this._subElementGroupBox.TabStop = false;
            this._subElementGroupBox.Text = "Parameter Subcomponent (if applicable)";
            // 
            // _subElementIdTextBox
            // 
            this._subElementIdTextBox.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
            this._subElementIdTextBox.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this._subElementIdTextBox.DataBindings.Add(new System.Windows.Forms.Binding("Text", this._parameterTestModelBindingSource, "SubElementID", true, System.Windows.Forms.DataSourceUpdateMode.OnPropertyChanged));
            this._subElementIdTextBox.Location = new System.Drawing.Point(100, 19);
            this._subElementIdTextBox.Name = "_subElementIdTextBox";
            this._subElementIdTextBox.Size = new System.Drawing.Size(91, 20);
            this._subElementIdTextBox.TabIndex = 8;
            this._subElementIdTextBox.TextChanged += new System.EventHandler(this._subElementIdTextBox_TextChanged);
            // 
            // _subElementNameLabel
            // 
            this._subElementNameLabel.AutoSize = true;
            this._subElementNameLabel.Location = new System.Drawing.Point(197, 22);
            this._subElementNameLabel.Name = "_subElementNameLabel";
            this._subElementNameLabel.Size = new System.Drawing.Size(38, 13);
            this._subElementNameLabel.TabIndex = 6;
            this._subElementNameLabel.Text = "Name:";
            // 
            // _subElementNameComboBox
            // 
            this._subElementNameComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._subElementNameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._subElementNameComboBox.Location = new System.Drawing.Point(265, 19);
            this._subElementNameComboBox.Name = "_subElementNameComboBox";
            this._subElementNameComboBox.Size = new System.Drawing.Size(142, 21);
            this._subElementNameComboBox.TabIndex = 5;
            this._subElementNameComboBox.SelectedValueChanged += new System.EventHandler(this._subElementNameComboBox_SelectedValueChanged);
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._hostConnectorGroupBox, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.checkOnlineGroupBox, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this._subElementGroupBox, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.updateParamGroupBox, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.updateOnlineGroupBox, 0, 6);
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 7;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.Size = new System.Drawing.Size(419, 436);
            this.tableLayoutPanel1.TabIndex = 21;
            // 
            // UpdateParameterPage
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "UpdateParameterPage";
            this.Size = new System.Drawing.Size(419, 439);
            ((System.ComponentModel.ISupportInitialize)(this._parameterTestModelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._timeoutParameterTestModelBindingSource)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._connectorIDNumericUpDown)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.updateParamGroupBox.ResumeLayout(false);
            this.updateParamGroupBox.PerformLayout();
            this.updateOnlineGroupBox.ResumeLayout(false);
            this.updateOnlineGroupBox.PerformLayout();
            this.checkOnlineGroupBox.ResumeLayout(false);
            this.checkOnlineGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._timeoutNumericUpDown)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.errorProvider)).EndInit();
            this._hostConnectorGroupBox.ResumeLayout(false);
            this._hostConnectorGroupBox.PerformLayout();
            this._subElementGroupBox.ResumeLayout(false);
            this._subElementGroupBox.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.TextBox _deviceTextBox;
        private System.Windows.Forms.TextBox valueTextBox;
        private System.Windows.Forms.Button currentPathButton;
        private System.Windows.Forms.RadioButton _hostRadioButton;
        private System.Windows.Forms.RadioButton _deviceRadioButton;
        private System.Windows.Forms.NumericUpDown _connectorIDNumericUpDown;
        private System.Windows.Forms.ComboBox _connectorsComboBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox _parametersComboBox;
        private System.Windows.Forms.GroupBox updateParamGroupBox;
        private System.Windows.Forms.GroupBox updateOnlineGroupBox;
        private System.Windows.Forms.TextBox _updateValueTextBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox checkOnlineGroupBox;
        private System.Windows.Forms.NumericUpDown _timeoutNumericUpDown;
        private System.Windows.Forms.TextBox _expectedValueTextBox;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox _paramIDTextBox;
        private System.Windows.Forms.BindingSource _parameterTestModelBindingSource;
        private System.Windows.Forms.ErrorProvider errorProvider;
        private System.Windows.Forms.ToolTip updateParameterToolTip;
        private System.Windows.Forms.BindingSource _timeoutParameterTestModelBindingSource;
        private System.Windows.Forms.GroupBox _hostConnectorGroupBox;
        private System.Windows.Forms.GroupBox _subElementGroupBox;
        private System.Windows.Forms.TextBox _subElementIdTextBox;
        private System.Windows.Forms.Label _subElementNameLabel;
        private System.Windows.Forms.ComboBox _subElementNameComboBox;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
