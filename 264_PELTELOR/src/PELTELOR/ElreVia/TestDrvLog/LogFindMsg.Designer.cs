namespace PELTELOR.ElreVia.TestDrvLog
{
    partial class LogFindMsg
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._byIDTextBox = new System.Windows.Forms.TextBox();
            this._byTextTextBox = new System.Windows.Forms.TextBox();
            this._byIDRadioButton = new System.Windows.Forms.RadioButton();
            this._byTextRadioButton = new System.Windows.Forms.RadioButton();
            this.label1 = new System.Windows.Forms.Label();
            this._deviceNameTextBox = new System.Windows.Forms.TextBox();
            this._selectDeviceButton = new System.Windows.Forms.Button();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this._existantRadioButton = new System.Windows.Forms.RadioButton();
            this._notExistantRadioButton = new System.Windows.Forms.RadioButton();
            this._severityComboBox = new System.Windows.Forms.ComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this._componentNameTextBox = new System.Windows.Forms.TextBox();
            this._selectCmpNameButton = new System.Windows.Forms.Button();
            this.label4 = new System.Windows.Forms.Label();
            this._loggerTextBox = new System.Windows.Forms.TextBox();
            this._selectLoggerButton = new System.Windows.Forms.Button();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label5 = new System.Windows.Forms.Label();
            this._timeSpaceTextBox = new System.Windows.Forms.TextBox();
            this._sinceIDTextBox = new System.Windows.Forms.TextBox();
            this._sinceTextTextBox = new System.Windows.Forms.TextBox();
            this._timeSpaceRadioButton = new System.Windows.Forms.RadioButton();
            this._sinceMessageIDRadioButton = new System.Windows.Forms.RadioButton();
            this._sinceMessageTextRadioButton = new System.Windows.Forms.RadioButton();
            this._allMessagesRadioButton = new System.Windows.Forms.RadioButton();
            this._componentGroupBox = new System.Windows.Forms.GroupBox();
            this._selectCmpIdButton = new System.Windows.Forms.Button();
            this._componentIdTextBox = new System.Windows.Forms.TextBox();
            this._componentIdRadioButton = new System.Windows.Forms.RadioButton();
            this._componentNameRadioButton = new System.Windows.Forms.RadioButton();
            this._infoMatchGroupBox = new System.Windows.Forms.GroupBox();
            this._infoMatchTypeLabel = new System.Windows.Forms.Label();
            this._infoMatchPatternLabel = new System.Windows.Forms.Label();
            this._infoRegExRadioButton = new System.Windows.Forms.RadioButton();
            this._infoMatchSubStringRadioButton = new System.Windows.Forms.RadioButton();
            this._infoMatchExactRadioButton = new System.Windows.Forms.RadioButton();
            this._infoMatchTextBox = new System.Windows.Forms.TextBox();
            this._tbVariable = new System.Windows.Forms.TextBox();
            this._lblVariable = new System.Windows.Forms.Label();
            this._gbSaveMessage = new System.Windows.Forms.GroupBox();
            this._cbArray = new System.Windows.Forms.CheckBox();
            this._rbChoiceAll = new System.Windows.Forms.RadioButton();
            this._rbChoiceEldest = new System.Windows.Forms.RadioButton();
            this._lblChoice = new System.Windows.Forms.Label();
            this._rbChoiceLatest = new System.Windows.Forms.RadioButton();
            this._ttToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this._componentGroupBox.SuspendLayout();
            this._infoMatchGroupBox.SuspendLayout();
            this._gbSaveMessage.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._byIDTextBox);
            this.groupBox1.Controls.Add(this._byTextTextBox);
            this.groupBox1.Controls.Add(this._byIDRadioButton);
            this.groupBox1.Controls.Add(this._byTextRadioButton);
            this.groupBox1.Location = new System.Drawing.Point(8, 39);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(330, 70);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Search for Message";
            // 
            // _byIDTextBox
            // 
            this._byIDTextBox.Location = new System.Drawing.Point(73, 42);
            this._byIDTextBox.Name = "_byIDTextBox";
            this._byIDTextBox.Size = new System.Drawing.Size(75, 20);
            this._byIDTextBox.TabIndex = 6;
            // 
            // _byTextTextBox
            // 
            this._byTextTextBox.Location = new System.Drawing.Point(73, 19);
            this._byTextTextBox.Name = "_byTextTextBox";
            this._byTextTextBox.Size = new System.Drawing.Size(245, 20);
            this._byTextTextBox.TabIndex = 5;
            // 
            // _byIDRadioButton
            // 
            this._byIDRadioButton.AutoSize = true;
            this._byIDRadioButton.Location = new System.Drawing.Point(6, 43);
            this._byIDRadioButton.Name = "_byIDRadioButton";
            this._byIDRadioButton.Size = new System.Drawing.Size(51, 17);
            this._byIDRadioButton.TabIndex = 4;
            this._byIDRadioButton.TabStop = true;
            this._byIDRadioButton.Text = "By ID";
            this._byIDRadioButton.UseVisualStyleBackColor = true;
            this._byIDRadioButton.CheckedChanged += new System.EventHandler(this._byIDRadioButton_CheckedChanged);
            // 
            // _byTextRadioButton
            // 
            this._byTextRadioButton.AutoSize = true;
            this._byTextRadioButton.Location = new System.Drawing.Point(6, 19);
            this._byTextRadioButton.Name = "_byTextRadioButton";
            this._byTextRadioButton.Size = new System.Drawing.Size(61, 17);
            this._byTextRadioButton.TabIndex = 0;
            this._byTextRadioButton.TabStop = true;
            this._byTextRadioButton.Text = "By Text";
            this._byTextRadioButton.UseVisualStyleBackColor = true;
            this._byTextRadioButton.CheckedChanged += new System.EventHandler(this._byTextRadioButton_CheckedChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(27, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(70, 13);
            this.label1.TabIndex = 4;
            this.label1.Text = "Devicename:";
            // 
            // _deviceNameTextBox
            // 
            this._deviceNameTextBox.Location = new System.Drawing.Point(103, 10);
            this._deviceNameTextBox.Name = "_deviceNameTextBox";
            this._deviceNameTextBox.Size = new System.Drawing.Size(97, 20);
            this._deviceNameTextBox.TabIndex = 5;
            // 
            // _selectDeviceButton
            // 
            this._selectDeviceButton.Location = new System.Drawing.Point(206, 9);
            this._selectDeviceButton.Name = "_selectDeviceButton";
            this._selectDeviceButton.Size = new System.Drawing.Size(57, 21);
            this._selectDeviceButton.TabIndex = 6;
            this._selectDeviceButton.Text = "Selected";
            this._selectDeviceButton.UseVisualStyleBackColor = true;
            this._selectDeviceButton.Click += new System.EventHandler(this._selectDeviceButton_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this._existantRadioButton);
            this.groupBox2.Controls.Add(this._notExistantRadioButton);
            this.groupBox2.Location = new System.Drawing.Point(344, 140);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(237, 69);
            this.groupBox2.TabIndex = 7;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Matches";
            // 
            // _existantRadioButton
            // 
            this._existantRadioButton.AutoSize = true;
            this._existantRadioButton.Location = new System.Drawing.Point(6, 19);
            this._existantRadioButton.Name = "_existantRadioButton";
            this._existantRadioButton.Size = new System.Drawing.Size(83, 17);
            this._existantRadioButton.TabIndex = 2;
            this._existantRadioButton.TabStop = true;
            this._existantRadioButton.Text = "One or more";
            this._existantRadioButton.UseVisualStyleBackColor = true;
            // 
            // _notExistantRadioButton
            // 
            this._notExistantRadioButton.AutoSize = true;
            this._notExistantRadioButton.Location = new System.Drawing.Point(6, 43);
            this._notExistantRadioButton.Name = "_notExistantRadioButton";
            this._notExistantRadioButton.Size = new System.Drawing.Size(51, 17);
            this._notExistantRadioButton.TabIndex = 1;
            this._notExistantRadioButton.TabStop = true;
            this._notExistantRadioButton.Text = "None";
            this._notExistantRadioButton.UseVisualStyleBackColor = true;
            // 
            // _severityComboBox
            // 
            this._severityComboBox.FormattingEnabled = true;
            this._severityComboBox.Location = new System.Drawing.Point(425, 10);
            this._severityComboBox.Name = "_severityComboBox";
            this._severityComboBox.Size = new System.Drawing.Size(108, 21);
            this._severityComboBox.TabIndex = 8;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(354, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(48, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "Severity:";
            // 
            // _componentNameTextBox
            // 
            this._componentNameTextBox.Location = new System.Drawing.Point(81, 18);
            this._componentNameTextBox.Name = "_componentNameTextBox";
            this._componentNameTextBox.Size = new System.Drawing.Size(108, 20);
            this._componentNameTextBox.TabIndex = 11;
            this._componentNameTextBox.TextChanged += new System.EventHandler(this._componentNameTextBox_TextChanged);
            // 
            // _selectCmpNameButton
            // 
            this._selectCmpNameButton.Location = new System.Drawing.Point(195, 17);
            this._selectCmpNameButton.Name = "_selectCmpNameButton";
            this._selectCmpNameButton.Size = new System.Drawing.Size(32, 21);
            this._selectCmpNameButton.TabIndex = 12;
            this._selectCmpNameButton.Text = "...";
            this._selectCmpNameButton.UseVisualStyleBackColor = true;
            this._selectCmpNameButton.Click += new System.EventHandler(this._selectCmpNameButton_Click);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(354, 117);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(43, 13);
            this.label4.TabIndex = 13;
            this.label4.Text = "Logger:";
            // 
            // _loggerTextBox
            // 
            this._loggerTextBox.Location = new System.Drawing.Point(425, 114);
            this._loggerTextBox.Name = "_loggerTextBox";
            this._loggerTextBox.Size = new System.Drawing.Size(108, 20);
            this._loggerTextBox.TabIndex = 14;
            // 
            // _selectLoggerButton
            // 
            this._selectLoggerButton.Location = new System.Drawing.Point(539, 113);
            this._selectLoggerButton.Name = "_selectLoggerButton";
            this._selectLoggerButton.Size = new System.Drawing.Size(32, 21);
            this._selectLoggerButton.TabIndex = 15;
            this._selectLoggerButton.Text = "...";
            this._selectLoggerButton.UseVisualStyleBackColor = true;
            this._selectLoggerButton.Click += new System.EventHandler(this._selectLoggerButton_Click);
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this._timeSpaceTextBox);
            this.groupBox3.Controls.Add(this._sinceIDTextBox);
            this.groupBox3.Controls.Add(this._sinceTextTextBox);
            this.groupBox3.Controls.Add(this._timeSpaceRadioButton);
            this.groupBox3.Controls.Add(this._sinceMessageIDRadioButton);
            this.groupBox3.Controls.Add(this._sinceMessageTextRadioButton);
            this.groupBox3.Controls.Add(this._allMessagesRadioButton);
            this.groupBox3.Location = new System.Drawing.Point(8, 115);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(330, 121);
            this.groupBox3.TabIndex = 16;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = "Search Range:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(188, 93);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(139, 13);
            this.label5.TabIndex = 7;
            this.label5.Text = "sec before newest message";
            // 
            // _timeSpaceTextBox
            // 
            this._timeSpaceTextBox.Location = new System.Drawing.Point(143, 90);
            this._timeSpaceTextBox.Name = "_timeSpaceTextBox";
            this._timeSpaceTextBox.Size = new System.Drawing.Size(39, 20);
            this._timeSpaceTextBox.TabIndex = 6;
            // 
            // _sinceIDTextBox
            // 
            this._sinceIDTextBox.Location = new System.Drawing.Point(143, 65);
            this._sinceIDTextBox.Name = "_sinceIDTextBox";
            this._sinceIDTextBox.Size = new System.Drawing.Size(175, 20);
            this._sinceIDTextBox.TabIndex = 5;
            // 
            // _sinceTextTextBox
            // 
            this._sinceTextTextBox.Location = new System.Drawing.Point(143, 44);
            this._sinceTextTextBox.Name = "_sinceTextTextBox";
            this._sinceTextTextBox.Size = new System.Drawing.Size(175, 20);
            this._sinceTextTextBox.TabIndex = 4;
            // 
            // _timeSpaceRadioButton
            // 
            this._timeSpaceRadioButton.AutoSize = true;
            this._timeSpaceRadioButton.Location = new System.Drawing.Point(6, 90);
            this._timeSpaceRadioButton.Name = "_timeSpaceRadioButton";
            this._timeSpaceRadioButton.Size = new System.Drawing.Size(121, 17);
            this._timeSpaceRadioButton.TabIndex = 3;
            this._timeSpaceRadioButton.TabStop = true;
            this._timeSpaceRadioButton.Text = "Within time space of";
            this._timeSpaceRadioButton.UseVisualStyleBackColor = true;
            this._timeSpaceRadioButton.CheckedChanged += new System.EventHandler(this._timeSpaceRadioButton_CheckedChanged);
            // 
            // _sinceMessageIDRadioButton
            // 
            this._sinceMessageIDRadioButton.AutoSize = true;
            this._sinceMessageIDRadioButton.Location = new System.Drawing.Point(6, 68);
            this._sinceMessageIDRadioButton.Name = "_sinceMessageIDRadioButton";
            this._sinceMessageIDRadioButton.Size = new System.Drawing.Size(121, 17);
            this._sinceMessageIDRadioButton.TabIndex = 2;
            this._sinceMessageIDRadioButton.TabStop = true;
            this._sinceMessageIDRadioButton.Text = "Since Message (ID):";
            this._sinceMessageIDRadioButton.UseVisualStyleBackColor = true;
            this._sinceMessageIDRadioButton.CheckedChanged += new System.EventHandler(this._sinceMessageIDRadioButton_CheckedChanged);
            // 
            // _sinceMessageTextRadioButton
            // 
            this._sinceMessageTextRadioButton.AutoSize = true;
            this._sinceMessageTextRadioButton.Location = new System.Drawing.Point(6, 45);
            this._sinceMessageTextRadioButton.Name = "_sinceMessageTextRadioButton";
            this._sinceMessageTextRadioButton.Size = new System.Drawing.Size(131, 17);
            this._sinceMessageTextRadioButton.TabIndex = 1;
            this._sinceMessageTextRadioButton.TabStop = true;
            this._sinceMessageTextRadioButton.Text = "Since Message (Text):";
            this._sinceMessageTextRadioButton.UseVisualStyleBackColor = true;
            this._sinceMessageTextRadioButton.CheckedChanged += new System.EventHandler(this._sinceMessageTextRadioButton_CheckedChanged);
            // 
            // _allMessagesRadioButton
            // 
            this._allMessagesRadioButton.AutoSize = true;
            this._allMessagesRadioButton.Location = new System.Drawing.Point(6, 22);
            this._allMessagesRadioButton.Name = "_allMessagesRadioButton";
            this._allMessagesRadioButton.Size = new System.Drawing.Size(86, 17);
            this._allMessagesRadioButton.TabIndex = 0;
            this._allMessagesRadioButton.TabStop = true;
            this._allMessagesRadioButton.Text = "All messages";
            this._allMessagesRadioButton.UseVisualStyleBackColor = true;
            this._allMessagesRadioButton.CheckedChanged += new System.EventHandler(this._allMessagesRadioButton_CheckedChanged);
            // 
            // _componentGroupBox
            // 
            this._componentGroupBox.Controls.Add(this._selectCmpIdButton);
            this._componentGroupBox.Controls.Add(this._componentIdTextBox);
            this._componentGroupBox.Controls.Add(this._componentIdRadioButton);
            this._componentGroupBox.Controls.Add(this._componentNameRadioButton);
            this._componentGroupBox.Controls.Add(this._componentNameTextBox);
            this._componentGroupBox.Controls.Add(this._selectCmpNameButton);
            this._componentGroupBox.Location = new System.Drawing.Point(344, 39);
            this._componentGroupBox.Name = "_componentGroupBox";
            this._componentGroupBox.Size = new System.Drawing.Size(237, 70);
            this._componentGroupBox.TabIndex = 17;
            this._componentGroupBox.TabStop = false;
            this._componentGroupBox.Text = "Components";
            // 
            // _selectCmpIdButton
            // 
            this._selectCmpIdButton.Location = new System.Drawing.Point(195, 42);
            this._selectCmpIdButton.Name = "_selectCmpIdButton";
            this._selectCmpIdButton.Size = new System.Drawing.Size(32, 21);
            this._selectCmpIdButton.TabIndex = 16;
            this._selectCmpIdButton.Text = "...";
            this._selectCmpIdButton.UseVisualStyleBackColor = true;
            this._selectCmpIdButton.Click += new System.EventHandler(this._selectCmpIdButton_Click);
            // 
            // _componentIdTextBox
            // 
            this._componentIdTextBox.Location = new System.Drawing.Point(81, 42);
            this._componentIdTextBox.Name = "_componentIdTextBox";
            this._componentIdTextBox.Size = new System.Drawing.Size(108, 20);
            this._componentIdTextBox.TabIndex = 15;
            this._componentIdTextBox.TextChanged += new System.EventHandler(this._componentIdTextBox_TextChanged);
            // 
            // _componentIdRadioButton
            // 
            this._componentIdRadioButton.AutoSize = true;
            this._componentIdRadioButton.Location = new System.Drawing.Point(7, 42);
            this._componentIdRadioButton.Name = "_componentIdRadioButton";
            this._componentIdRadioButton.Size = new System.Drawing.Size(51, 17);
            this._componentIdRadioButton.TabIndex = 14;
            this._componentIdRadioButton.TabStop = true;
            this._componentIdRadioButton.Text = "By ID";
            this._componentIdRadioButton.UseVisualStyleBackColor = true;
            // 
            // _componentNameRadioButton
            // 
            this._componentNameRadioButton.AutoSize = true;
            this._componentNameRadioButton.Location = new System.Drawing.Point(7, 19);
            this._componentNameRadioButton.Name = "_componentNameRadioButton";
            this._componentNameRadioButton.Size = new System.Drawing.Size(68, 17);
            this._componentNameRadioButton.TabIndex = 13;
            this._componentNameRadioButton.TabStop = true;
            this._componentNameRadioButton.Text = "By Name";
            this._componentNameRadioButton.UseVisualStyleBackColor = true;
            // 
            // _infoMatchGroupBox
            // 
            this._infoMatchGroupBox.Controls.Add(this._infoMatchTypeLabel);
            this._infoMatchGroupBox.Controls.Add(this._infoMatchPatternLabel);
            this._infoMatchGroupBox.Controls.Add(this._infoRegExRadioButton);
            this._infoMatchGroupBox.Controls.Add(this._infoMatchSubStringRadioButton);
            this._infoMatchGroupBox.Controls.Add(this._infoMatchExactRadioButton);
            this._infoMatchGroupBox.Controls.Add(this._infoMatchTextBox);
            this._infoMatchGroupBox.Location = new System.Drawing.Point(8, 242);
            this._infoMatchGroupBox.Name = "_infoMatchGroupBox";
            this._infoMatchGroupBox.Size = new System.Drawing.Size(573, 70);
            this._infoMatchGroupBox.TabIndex = 18;
            this._infoMatchGroupBox.TabStop = false;
            this._infoMatchGroupBox.Text = "Info (Raw Message, Parameters)";
            // 
            // _infoMatchTypeLabel
            // 
            this._infoMatchTypeLabel.AutoSize = true;
            this._infoMatchTypeLabel.Location = new System.Drawing.Point(6, 48);
            this._infoMatchTypeLabel.Name = "_infoMatchTypeLabel";
            this._infoMatchTypeLabel.Size = new System.Drawing.Size(34, 13);
            this._infoMatchTypeLabel.TabIndex = 5;
            this._infoMatchTypeLabel.Text = "Type:";
            // 
            // _infoMatchPatternLabel
            // 
            this._infoMatchPatternLabel.AutoSize = true;
            this._infoMatchPatternLabel.Location = new System.Drawing.Point(6, 23);
            this._infoMatchPatternLabel.Name = "_infoMatchPatternLabel";
            this._infoMatchPatternLabel.Size = new System.Drawing.Size(44, 13);
            this._infoMatchPatternLabel.TabIndex = 4;
            this._infoMatchPatternLabel.Text = "Pattern:";
            // 
            // _infoRegExRadioButton
            // 
            this._infoRegExRadioButton.AutoSize = true;
            this._infoRegExRadioButton.Location = new System.Drawing.Point(208, 46);
            this._infoRegExRadioButton.Name = "_infoRegExRadioButton";
            this._infoRegExRadioButton.Size = new System.Drawing.Size(116, 17);
            this._infoRegExRadioButton.TabIndex = 3;
            this._infoRegExRadioButton.TabStop = true;
            this._infoRegExRadioButton.Text = "Regular Expression";
            this._infoRegExRadioButton.UseVisualStyleBackColor = true;
            // 
            // _infoMatchSubStringRadioButton
            // 
            this._infoMatchSubStringRadioButton.AutoSize = true;
            this._infoMatchSubStringRadioButton.Location = new System.Drawing.Point(133, 46);
            this._infoMatchSubStringRadioButton.Name = "_infoMatchSubStringRadioButton";
            this._infoMatchSubStringRadioButton.Size = new System.Drawing.Size(69, 17);
            this._infoMatchSubStringRadioButton.TabIndex = 2;
            this._infoMatchSubStringRadioButton.TabStop = true;
            this._infoMatchSubStringRadioButton.Text = "Substring";
            this._infoMatchSubStringRadioButton.UseVisualStyleBackColor = true;
            // 
            // _infoMatchExactRadioButton
            // 
            this._infoMatchExactRadioButton.AutoSize = true;
            this._infoMatchExactRadioButton.Location = new System.Drawing.Point(75, 46);
            this._infoMatchExactRadioButton.Name = "_infoMatchExactRadioButton";
            this._infoMatchExactRadioButton.Size = new System.Drawing.Size(52, 17);
            this._infoMatchExactRadioButton.TabIndex = 1;
            this._infoMatchExactRadioButton.TabStop = true;
            this._infoMatchExactRadioButton.Text = "Exact";
            this._infoMatchExactRadioButton.UseVisualStyleBackColor = true;
            // 
            // _infoMatchTextBox
            // 
            this._infoMatchTextBox.Location = new System.Drawing.Point(73, 20);
            this._infoMatchTextBox.Name = "_infoMatchTextBox";
            this._infoMatchTextBox.Size = new System.Drawing.Size(490, 20);
            this._infoMatchTextBox.TabIndex = 0;
            // 
            // _tbVariable
            // 
            this._tbVariable.Location = new System.Drawing.Point(73, 20);
            this._tbVariable.Name = "_tbVariable";
            this._tbVariable.Size = new System.Drawing.Size(490, 20);
            this._tbVariable.TabIndex = 20;
            // 
            // _lblVariable
            // 
            this._lblVariable.AutoSize = true;
            this._lblVariable.Location = new System.Drawing.Point(6, 23);
            this._lblVariable.Name = "_lblVariable";
            this._lblVariable.Size = new System.Drawing.Size(45, 13);
            this._lblVariable.TabIndex = 19;
            this._lblVariable.Text = "Variable";
            // 
            // _gbSaveMessage
            // 
            this._gbSaveMessage.Controls.Add(this._cbArray);
            this._gbSaveMessage.Controls.Add(this._rbChoiceAll);
            this._gbSaveMessage.Controls.Add(this._rbChoiceEldest);
            this._gbSaveMessage.Controls.Add(this._lblChoice);
            this._gbSaveMessage.Controls.Add(this._rbChoiceLatest);
            this._gbSaveMessage.Controls.Add(this._tbVariable);
            this._gbSaveMessage.Controls.Add(this._lblVariable);
            this._gbSaveMessage.Location = new System.Drawing.Point(8, 318);
            this._gbSaveMessage.Name = "_gbSaveMessage";
            this._gbSaveMessage.Size = new System.Drawing.Size(573, 72);
            this._gbSaveMessage.TabIndex = 22;
            this._gbSaveMessage.TabStop = false;
            this._gbSaveMessage.Text = "Save Message";
            // 
            // _cbArray
            // 
            this._cbArray.AutoSize = true;
            this._cbArray.Location = new System.Drawing.Point(229, 47);
            this._cbArray.Name = "_cbArray";
            this._cbArray.Size = new System.Drawing.Size(91, 17);
            this._cbArray.TabIndex = 26;
            this._cbArray.Text = "as string array";
            this._ttToolTip.SetToolTip(this._cbArray, "store messages as string array otherwise as multline string");
            this._cbArray.UseVisualStyleBackColor = true;
            // 
            // _rbChoiceAll
            // 
            this._rbChoiceAll.AutoSize = true;
            this._rbChoiceAll.Location = new System.Drawing.Point(188, 46);
            this._rbChoiceAll.Name = "_rbChoiceAll";
            this._rbChoiceAll.Size = new System.Drawing.Size(35, 17);
            this._rbChoiceAll.TabIndex = 25;
            this._rbChoiceAll.TabStop = true;
            this._rbChoiceAll.Text = "all";
            this._rbChoiceAll.UseVisualStyleBackColor = true;
            this._rbChoiceAll.CheckedChanged += new System.EventHandler(this._rbChoiceAll_CheckedChanged);
            // 
            // _rbChoiceEldest
            // 
            this._rbChoiceEldest.AutoSize = true;
            this._rbChoiceEldest.Location = new System.Drawing.Point(129, 46);
            this._rbChoiceEldest.Name = "_rbChoiceEldest";
            this._rbChoiceEldest.Size = new System.Drawing.Size(53, 17);
            this._rbChoiceEldest.TabIndex = 24;
            this._rbChoiceEldest.TabStop = true;
            this._rbChoiceEldest.Text = "oldest";
            this._rbChoiceEldest.UseVisualStyleBackColor = true;
            // 
            // _lblChoice
            // 
            this._lblChoice.AutoSize = true;
            this._lblChoice.Location = new System.Drawing.Point(6, 48);
            this._lblChoice.Name = "_lblChoice";
            this._lblChoice.Size = new System.Drawing.Size(40, 13);
            this._lblChoice.TabIndex = 23;
            this._lblChoice.Text = "Choice";
            // 
            // _rbChoiceLatest
            // 
            this._rbChoiceLatest.AutoSize = true;
            this._rbChoiceLatest.Location = new System.Drawing.Point(73, 46);
            this._rbChoiceLatest.Name = "_rbChoiceLatest";
            this._rbChoiceLatest.Size = new System.Drawing.Size(59, 17);
            this._rbChoiceLatest.TabIndex = 22;
            this._rbChoiceLatest.TabStop = true;
            this._rbChoiceLatest.Text = "newest";
            this._rbChoiceLatest.UseVisualStyleBackColor = true;
            // 
            // LogFindMsg
            // 
            this.Controls.Add(this._gbSaveMessage);
            this.Controls.Add(this._infoMatchGroupBox);
            this.Controls.Add(this._componentGroupBox);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this._selectLoggerButton);
            this.Controls.Add(this._loggerTextBox);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._severityComboBox);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this._selectDeviceButton);
            this.Controls.Add(this._deviceNameTextBox);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.groupBox1);
            this.Name = "LogFindMsg";
            this.Size = new System.Drawing.Size(592, 403);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this._componentGroupBox.ResumeLayout(false);
            this._componentGroupBox.PerformLayout();
            this._infoMatchGroupBox.ResumeLayout(false);
            this._infoMatchGroupBox.PerformLayout();
            this._gbSaveMessage.ResumeLayout(false);
            this._gbSaveMessage.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton _byTextRadioButton;
        private System.Windows.Forms.RadioButton _byIDRadioButton;
        private System.Windows.Forms.TextBox _byIDTextBox;
        private System.Windows.Forms.TextBox _byTextTextBox;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _deviceNameTextBox;
        private System.Windows.Forms.Button _selectDeviceButton;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.RadioButton _existantRadioButton;
        private System.Windows.Forms.RadioButton _notExistantRadioButton;
        private System.Windows.Forms.ComboBox _severityComboBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _componentNameTextBox;
        private System.Windows.Forms.Button _selectCmpNameButton;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox _loggerTextBox;
        private System.Windows.Forms.Button _selectLoggerButton;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.RadioButton _timeSpaceRadioButton;
        private System.Windows.Forms.RadioButton _sinceMessageIDRadioButton;
        private System.Windows.Forms.RadioButton _sinceMessageTextRadioButton;
        private System.Windows.Forms.RadioButton _allMessagesRadioButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.TextBox _timeSpaceTextBox;
        private System.Windows.Forms.TextBox _sinceIDTextBox;
        private System.Windows.Forms.TextBox _sinceTextTextBox;
        private System.Windows.Forms.GroupBox _componentGroupBox;
        private System.Windows.Forms.RadioButton _componentIdRadioButton;
        private System.Windows.Forms.RadioButton _componentNameRadioButton;
        private System.Windows.Forms.TextBox _componentIdTextBox;
        private System.Windows.Forms.Button _selectCmpIdButton;
        private System.Windows.Forms.GroupBox _infoMatchGroupBox;
        private System.Windows.Forms.RadioButton _infoRegExRadioButton;
        private System.Windows.Forms.RadioButton _infoMatchSubStringRadioButton;
        private System.Windows.Forms.RadioButton _infoMatchExactRadioButton;
        private System.Windows.Forms.TextBox _infoMatchTextBox;
        private System.Windows.Forms.Label _infoMatchTypeLabel;
        private System.Windows.Forms.Label _infoMatchPatternLabel;
        private System.Windows.Forms.TextBox _tbVariable;
        private System.Windows.Forms.Label _lblVariable;
        private System.Windows.Forms.GroupBox _gbSaveMessage;
        private System.Windows.Forms.RadioButton _rbChoiceEldest;
        private System.Windows.Forms.Label _lblChoice;
        private System.Windows.Forms.RadioButton _rbChoiceLatest;
        private System.Windows.Forms.CheckBox _cbArray;
        private System.Windows.Forms.ToolTip _ttToolTip;
        private System.Windows.Forms.RadioButton _rbChoiceAll;
    }
}
