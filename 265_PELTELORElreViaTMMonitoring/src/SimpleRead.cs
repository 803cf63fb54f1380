/*
 * A Windows Forms page that edits the settings of one "Simple Read" test action. Each setting is a
 * named text entry in the action's Configuration. The constructor first makes sure every entry
 * exists, filling in defaults where needed, and then calls Reload to copy the stored text into the
 * controls. SaveAndValidate copies the controls back into the same entries. Both methods use the
 * same text codes for the monitoring state and the force check, so they must be changed together.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using System.ComponentModel;

namespace PELTELOR.ElreVia.TMMonitoring
{
    public class SimpleRead :UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// The test action whose Configuration entries this page reads and writes. The
        /// parameterless constructor leaves it null, so that constructor only builds the controls.
        /// </summary>
        private ITestAction _action = null;
        private IContainer components = null;
        private System.Windows.Forms.TextBox _valueTextBox;
        private System.Windows.Forms.Label _valueLabel;
        private System.Windows.Forms.TextBox _variableTextBox;
        private System.Windows.Forms.Label _varibaleLabel;
        private System.Windows.Forms.GroupBox _forceGroupBox;
        private System.Windows.Forms.CheckBox _forceCheckBox;
        private System.Windows.Forms.RadioButton _forcedSuccessfulRadioButton;
        private System.Windows.Forms.Label _forceLabel;
        private System.Windows.Forms.RadioButton _unforcedSuccessfulRadioButton;
        private System.Windows.Forms.TextBox _delayTextBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox _delayDescTextBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton _stateNotLoggedInRadioButton;
        private System.Windows.Forms.RadioButton _stateBadRadioButton;
        private System.Windows.Forms.RadioButton _stateNotMonitoredRadioButton;
        private System.Windows.Forms.RadioButton _stateOkRadioButton;
        private System.Windows.Forms.TextBox _outputTextBox;
        private System.Windows.Forms.Label _outputLabel;
        private System.Windows.Forms.TextBox _outputDescTextBox;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox _timeoutTextBox;
        /// <summary>
        /// Returned unchanged by PageName.
        /// </summary>
        string _stName = "Simple Read";
        public SimpleRead()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Adds any missing entry before Reload runs, because Reload and SaveAndValidate index
        /// every key without checking. Entries that already exist keep their values.
        /// </summary>
        public SimpleRead(ITestAction action) :this()
        {
            _action = action;
            if (!_action.Configuration.Contains("SReadCheckForce"))
                _action.Configuration.Add("SReadCheckForce");

            if (!_action.Configuration.Contains("SReadVariable"))
                _action.Configuration.Add("SReadVariable");

            if (!_action.Configuration.Contains("SReadCompareValue"))
                _action.Configuration.Add("SReadCompareValue");

            // The defaults for delay and timeout depend on which of the two already exists. If
            // neither exists, delay becomes "0" and timeout "5000". If only the timeout exists,
            // delay becomes "200". If only the delay exists, the block at 70 sets timeout to "0".
            if (!_action.Configuration.Contains("SReadDelay"))
            {
                _action.Configuration.Add("SReadDelay");
                if (!_action.Configuration.Contains("SReadTimeout"))
                {
                    _action.Configuration["SReadDelay"].Value = "0";
                    _action.Configuration.Add("SReadTimeout");
                    _action.Configuration["SReadTimeout"].Value = "5000";
                }
                else
                {
                    _action.Configuration["SReadDelay"].Value = "200";
                }
            }

            if (!_action.Configuration.Contains("SReadTimeout"))
            {
                _action.Configuration.Add("SReadTimeout");
                _action.Configuration["SReadTimeout"].Value = "0";
            }

            // A new entry starts as "Good", which Reload shows as the OK button.
            if (!_action.Configuration.Contains("SReadVarRefState"))
            {
                _action.Configuration.Add("SReadVarRefState");
                _action.Configuration["SReadVarRefState"].Value = "Good";
            }

            if (!_action.Configuration.Contains("SReadOutput"))
                _action.Configuration.Add("SReadOutput");


            Reload();
        }
        public string PageName
        {
            get { return _stName; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Copies the stored text into the controls, trimming the text fields. It overwrites
        /// anything typed into the page since the last save.
        /// </summary>
        public void Reload()
        {
            ITestActionConfigurationEntry entr;

            entr = _action.Configuration["SReadVariable"];
            _variableTextBox.Text = entr.Value.Trim();
            entr = _action.Configuration["SReadCompareValue"];
            _valueTextBox.Text = entr.Value.Trim();
            entr = _action.Configuration["SReadDelay"];
            _delayTextBox.Text = entr.Value.Trim();
            entr = _action.Configuration["SReadTimeout"];
            _timeoutTextBox.Text = entr.Value.Trim();
            entr = _action.Configuration["SReadVarRefState"];
            // The four codes match the ones SaveAndValidate writes.
            switch (entr.Value)
            {
                case "Good": _stateOkRadioButton.Checked = true;
                    break;
                case "Bad": _stateBadRadioButton.Checked = true;
                    break;
                case "NotMonitoredYet": _stateNotMonitoredRadioButton.Checked = true;
                    break;
                case "NotLoggedIn": _stateNotLoggedInRadioButton.Checked = true;
                    break;
                // An unrecognised code checks OK and then clears it, so none of the four state
                // buttons stays checked. SaveAndValidate then writes no state and the stored text
                // is kept.
                default: _stateOkRadioButton.Checked = true;
                    _stateOkRadioButton.Checked = false;
                    break;
            }
            // "1" means forced, "2" means unforced, and any other text means the force check is
            // off.
            entr = _action.Configuration["SReadCheckForce"];
            if (entr.Value.Equals("1"))
            {
                _forcedSuccessfulRadioButton.Checked =  true;
                // Setting Checked raises _forceCheckBox_CheckedChanged, which enables both radio
                // buttons.
                _forceCheckBox.Checked = true;
            }
            else if (entr.Value.Equals("2"))
            {
                _unforcedSuccessfulRadioButton.Checked = true;
                _forceCheckBox.Checked = true;
            }
            else
            {
                // If the box was already unchecked, no change event fires. That is why the buttons
                // are disabled explicitly here.
                _forceCheckBox.Checked = false;
                _forcedSuccessfulRadioButton.Enabled = false;
                _unforcedSuccessfulRadioButton.Enabled = false;
                // Preselects forced so that a later tick of the box already has a choice made.
                if (!_forcedSuccessfulRadioButton.Checked & !_unforcedSuccessfulRadioButton.Checked)
                {
                    _forcedSuccessfulRadioButton.Checked = true;
                }
            }
            entr = _action.Configuration["SReadOutput"];
            _outputTextBox.Text = entr.Value.Trim();
        }

        /// <summary>
        /// Writes the trimmed text of each field without any numeric or format check, so "abc" as a
        /// delay is stored as is. The method returns false only if reading or writing an entry
        /// throws. In that case the exception message and this whole page are reported as the
        /// failure.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {            
            stMessage = "";
            failedControl = null;
            try
            {
                ITestActionConfigurationEntry entryVar = _action.Configuration["SReadVariable"];
                ITestActionConfigurationEntry entryVal = _action.Configuration["SReadCompareValue"];
                ITestActionConfigurationEntry entryForce = _action.Configuration["SReadCheckForce"];
                ITestActionConfigurationEntry entryDelay = _action.Configuration["SReadDelay"];
                ITestActionConfigurationEntry entryTimeout = _action.Configuration["SReadTimeout"];
                ITestActionConfigurationEntry entryState = _action.Configuration["SReadVarRefState"];
                ITestActionConfigurationEntry entryOut = _action.Configuration["SReadOutput"];
                entryVar.Value = _variableTextBox.Text.Trim();
                entryVal.Value = _valueTextBox.Text.Trim();
                entryDelay.Value = _delayTextBox.Text.Trim();
                entryTimeout.Value = _timeoutTextBox.Text.Trim();

                if (_stateOkRadioButton.Checked) entryState.Value = "Good";
                else if (_stateBadRadioButton.Checked) entryState.Value = "Bad";
                else if (_stateNotLoggedInRadioButton.Checked) entryState.Value = "NotLoggedIn";
                else if (_stateNotMonitoredRadioButton.Checked) entryState.Value = "NotMonitoredYet";

                // The force code is "0" whenever the box is unticked, whatever radio button is
                // selected.
                if (_forceCheckBox.Checked && _forcedSuccessfulRadioButton.Checked) entryForce.Value = "1";
                else if (_forceCheckBox.Checked && _unforcedSuccessfulRadioButton.Checked) entryForce.Value = "2";
                else entryForce.Value = "0";

                entryOut.Value = _outputTextBox.Text.Trim();
                return true;
            }
            catch (Exception ex)
            {
                stMessage = ex.Message;
                failedControl = this;
                return false;
            }
        }

        /// <summary>
        /// Always false, so this page offers no standard commands.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Keeps the two force radio buttons enabled only while the box is ticked. On ticking,
        /// forced is selected if neither button is checked.
        /// </summary>
        private void _forceCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (_forceCheckBox.Checked)
            {
                _forcedSuccessfulRadioButton.Enabled = true;
                _unforcedSuccessfulRadioButton.Enabled = true;
                if (!_forcedSuccessfulRadioButton.Checked & !_unforcedSuccessfulRadioButton.Checked)
                { _forcedSuccessfulRadioButton.Checked = true; }
            }
            else
            {
                _forcedSuccessfulRadioButton.Enabled = false;
                _unforcedSuccessfulRadioButton.Enabled = false;
            }
        }

        /// <summary>
        /// Standard Windows Forms disposal. The components container is disposed only when
        /// disposing managed resources and when it was set.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and positions the controls and wires the force checkbox's change event. Layout
        /// is suspended until all controls are added. TabIndex gives the tab order within each
        /// parent.
        /// </summary>
        private void InitializeComponent()
        {
            this._valueTextBox = new System.Windows.Forms.TextBox();
            this._valueLabel = new System.Windows.Forms.Label();
            this._variableTextBox = new System.Windows.Forms.TextBox();
            this._varibaleLabel = new System.Windows.Forms.Label();
            this._forceGroupBox = new System.Windows.Forms.GroupBox();
            this._unforcedSuccessfulRadioButton = new System.Windows.Forms.RadioButton();
            this._forcedSuccessfulRadioButton = new System.Windows.Forms.RadioButton();
            this._forceLabel = new System.Windows.Forms.Label();
            this._forceCheckBox = new System.Windows.Forms.CheckBox();
            this._delayTextBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this._delayDescTextBox = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this._stateNotLoggedInRadioButton = new System.Windows.Forms.RadioButton();
            this._stateBadRadioButton = new System.Windows.Forms.RadioButton();
            this._stateNotMonitoredRadioButton = new System.Windows.Forms.RadioButton();
            this._stateOkRadioButton = new System.Windows.Forms.RadioButton();
            this._outputTextBox = new System.Windows.Forms.TextBox();
            this._outputLabel = new System.Windows.Forms.Label();
            this._outputDescTextBox = new System.Windows.Forms.TextBox();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this._timeoutTextBox = new System.Windows.Forms.TextBox();
            this._forceGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _valueTextBox
            // 
            this._valueTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._valueTextBox.Location = new System.Drawing.Point(88, 38);
            this._valueTextBox.Name = "_valueTextBox";
            this._valueTextBox.Size = new System.Drawing.Size(178, 20);
            this._valueTextBox.TabIndex = 1;
            // 
            // _valueLabel
            // 
            this._valueLabel.AutoSize = true;
            this._valueLabel.Location = new System.Drawing.Point(15, 41);
            this._valueLabel.Name = "_valueLabel";
            this._valueLabel.Size = new System.Drawing.Size(34, 13);
            this._valueLabel.TabIndex = 2;
            this._valueLabel.Text = "Value";
            // 
            // _variableTextBox
            // 
            this._variableTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._variableTextBox.Location = new System.Drawing.Point(88, 12);
            this._variableTextBox.Name = "_variableTextBox";
            this._variableTextBox.Size = new System.Drawing.Size(178, 20);
            this._variableTextBox.TabIndex = 0;
            // 
            // _varibaleLabel
            // 
            this._varibaleLabel.AutoSize = true;
            this._varibaleLabel.Location = new System.Drawing.Point(15, 15);
            this._varibaleLabel.Name = "_varibaleLabel";
            this._varibaleLabel.Size = new System.Drawing.Size(45, 13);
            this._varibaleLabel.TabIndex = 0;
            this._varibaleLabel.Text = "Variable";
            // 
            // _forceGroupBox
            // 
            this._forceGroupBox.Controls.Add(this._unforcedSuccessfulRadioButton);
            this._forceGroupBox.Controls.Add(this._forcedSuccessfulRadioButton);
            this._forceGroupBox.Controls.Add(this._forceLabel);
            this._forceGroupBox.Controls.Add(this._forceCheckBox);
            this._forceGroupBox.Location = new System.Drawing.Point(18, 419);
            this._forceGroupBox.Name = "_forceGroupBox";
            this._forceGroupBox.Size = new System.Drawing.Size(248, 90);
            this._forceGroupBox.TabIndex = 4;
            this._forceGroupBox.TabStop = false;
            this._forceGroupBox.Text = "Check force state";
            // 
            // _unforcedSuccessfulRadioButton
            // 
            this._unforcedSuccessfulRadioButton.AutoSize = true;
            this._unforcedSuccessfulRadioButton.Cursor = System.Windows.Forms.Cursors.Default;
            this._unforcedSuccessfulRadioButton.Location = new System.Drawing.Point(172, 63);
            this._unforcedSuccessfulRadioButton.Name = "_unforcedSuccessfulRadioButton";
            this._unforcedSuccessfulRadioButton.Size = new System.Drawing.Size(67, 17);
            this._unforcedSuccessfulRadioButton.TabIndex = 11;
            this._unforcedSuccessfulRadioButton.TabStop = true;
            this._unforcedSuccessfulRadioButton.Text = "unforced";
            this._unforcedSuccessfulRadioButton.UseVisualStyleBackColor = true;
            // 
            // _forcedSuccessfulRadioButton
            // 
            this._forcedSuccessfulRadioButton.AutoSize = true;
            this._forcedSuccessfulRadioButton.Location = new System.Drawing.Point(172, 40);
            this._forcedSuccessfulRadioButton.Name = "_forcedSuccessfulRadioButton";
            this._forcedSuccessfulRadioButton.Size = new System.Drawing.Size(55, 17);
            this._forcedSuccessfulRadioButton.TabIndex = 10;
            this._forcedSuccessfulRadioButton.TabStop = true;
            this._forcedSuccessfulRadioButton.Text = "forced";
            this._forcedSuccessfulRadioButton.UseVisualStyleBackColor = true;
            // 
            // _forceLabel
            // 
            this._forceLabel.AutoSize = true;
            this._forceLabel.Location = new System.Drawing.Point(4, 40);
            this._forceLabel.Name = "_forceLabel";
            this._forceLabel.Size = new System.Drawing.Size(162, 13);
            this._forceLabel.TabIndex = 9;
            this._forceLabel.Text = "Testcase successful if variable is";
            // 
            // _forceCheckBox
            // 
            this._forceCheckBox.AutoSize = true;
            this._forceCheckBox.Location = new System.Drawing.Point(7, 20);
            this._forceCheckBox.Name = "_forceCheckBox";
            this._forceCheckBox.Size = new System.Drawing.Size(162, 17);
            this._forceCheckBox.TabIndex = 8;
            this._forceCheckBox.Text = "Check force state of variable";
            this._forceCheckBox.UseVisualStyleBackColor = true;
            this._forceCheckBox.CheckedChanged += new System.EventHandler(this._forceCheckBox_CheckedChanged);
            // 
            // _delayTextBox
            // 
            this._delayTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._delayTextBox.Location = new System.Drawing.Point(88, 64);
            this._delayTextBox.Name = "_delayTextBox";
            this._delayTextBox.Size = new System.Drawing.Size(178, 20);
            this._delayTextBox.TabIndex = 2;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(15, 67);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(56, 13);
            this.label2.TabIndex = 4;
            this.label2.Text = "Delay (ms)";
            // 
            // _delayDescTextBox
            // 
            this._delayDescTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._delayDescTextBox.BackColor = System.Drawing.SystemColors.Control;
            this._delayDescTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._delayDescTextBox.Location = new System.Drawing.Point(18, 90);
            this._delayDescTextBox.Multiline = true;
            this._delayDescTextBox.Name = "_delayDescTextBox";
            this._delayDescTextBox.ReadOnly = true;
            this._delayDescTextBox.Size = new System.Drawing.Size(248, 45);
            this._delayDescTextBox.TabIndex = 6;
            this._delayDescTextBox.TabStop = false;
            this._delayDescTextBox.Text = "The testcase is evaluated after the delay time. Before the delay time is expired," +
                " all values  are ignored.";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this._stateNotLoggedInRadioButton);
            this.groupBox1.Controls.Add(this._stateBadRadioButton);
            this.groupBox1.Controls.Add(this._stateNotMonitoredRadioButton);
            this.groupBox1.Controls.Add(this._stateOkRadioButton);
            this.groupBox1.Location = new System.Drawing.Point(18, 293);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(247, 120);
            this.groupBox1.TabIndex = 3;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Monitoring State";
            // 
            // _stateNotLoggedInRadioButton
            // 
            this._stateNotLoggedInRadioButton.AutoSize = true;
            this._stateNotLoggedInRadioButton.Location = new System.Drawing.Point(7, 42);
            this._stateNotLoggedInRadioButton.Name = "_stateNotLoggedInRadioButton";
            this._stateNotLoggedInRadioButton.Size = new System.Drawing.Size(88, 17);
            this._stateNotLoggedInRadioButton.TabIndex = 1;
            this._stateNotLoggedInRadioButton.TabStop = true;
            this._stateNotLoggedInRadioButton.Text = "Not logged in";
            this._stateNotLoggedInRadioButton.UseVisualStyleBackColor = true;
            // 
            // _stateBadRadioButton
            // 
            this._stateBadRadioButton.AutoSize = true;
            this._stateBadRadioButton.Location = new System.Drawing.Point(6, 88);
            this._stateBadRadioButton.Name = "_stateBadRadioButton";
            this._stateBadRadioButton.Size = new System.Drawing.Size(44, 17);
            this._stateBadRadioButton.TabIndex = 3;
            this._stateBadRadioButton.TabStop = true;
            this._stateBadRadioButton.Text = "Bad";
            this._stateBadRadioButton.UseVisualStyleBackColor = true;
            // 
            // _stateNotMonitoredRadioButton
            // 
            this._stateNotMonitoredRadioButton.AutoSize = true;
            this._stateNotMonitoredRadioButton.Location = new System.Drawing.Point(6, 65);
            this._stateNotMonitoredRadioButton.Name = "_stateNotMonitoredRadioButton";
            this._stateNotMonitoredRadioButton.Size = new System.Drawing.Size(108, 17);
            this._stateNotMonitoredRadioButton.TabIndex = 2;
            this._stateNotMonitoredRadioButton.TabStop = true;
            this._stateNotMonitoredRadioButton.Text = "Not monitored yet";
            this._stateNotMonitoredRadioButton.UseVisualStyleBackColor = true;
            // 
            // _stateOkRadioButton
            // 
            this._stateOkRadioButton.AutoSize = true;
            this._stateOkRadioButton.Location = new System.Drawing.Point(7, 19);
            this._stateOkRadioButton.Name = "_stateOkRadioButton";
            this._stateOkRadioButton.Size = new System.Drawing.Size(40, 17);
            this._stateOkRadioButton.TabIndex = 0;
            this._stateOkRadioButton.TabStop = true;
            this._stateOkRadioButton.Text = "OK";
            this._stateOkRadioButton.UseVisualStyleBackColor = true;
            // 
            // _outputTextBox
            // 
            this._outputTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._outputTextBox.Location = new System.Drawing.Point(88, 206);
            this._outputTextBox.Name = "_outputTextBox";
            this._outputTextBox.Size = new System.Drawing.Size(178, 20);
            this._outputTextBox.TabIndex = 7;
            // 
            // _outputLabel
            // 
            this._outputLabel.AutoSize = true;
            this._outputLabel.Location = new System.Drawing.Point(15, 209);
            this._outputLabel.Name = "_outputLabel";
            this._outputLabel.Size = new System.Drawing.Size(61, 13);
            this._outputLabel.TabIndex = 8;
            this._outputLabel.Text = "Save value";
            // 
            // _outputDescTextBox
            // 
            this._outputDescTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._outputDescTextBox.BackColor = System.Drawing.SystemColors.Control;
            this._outputDescTextBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this._outputDescTextBox.Location = new System.Drawing.Point(18, 232);
            this._outputDescTextBox.Multiline = true;
            this._outputDescTextBox.Name = "_outputDescTextBox";
            this._outputDescTextBox.ReadOnly = true;
            this._outputDescTextBox.Size = new System.Drawing.Size(248, 55);
            this._outputDescTextBox.TabIndex = 9;
            this._outputDescTextBox.TabStop = false;
            this._outputDescTextBox.Text = "The value can be saved to an output variable. The name of the output variable mus" +
                "t not contain { }. This value can be reused in later testcases. Leave the field e" +
                "mpty if the function is not used.";
            // 
            // textBox1
            // 
            this.textBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBox1.BackColor = System.Drawing.SystemColors.Control;
            this.textBox1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox1.Location = new System.Drawing.Point(18, 161);
            this.textBox1.Multiline = true;
            this.textBox1.Name = "textBox1";
            this.textBox1.ReadOnly = true;
            this.textBox1.Size = new System.Drawing.Size(248, 45);
            this.textBox1.TabIndex = 12;
            this.textBox1.TabStop = false;
            this.textBox1.Text = "Time within which the selected state and value has to be reached. The action comp" +
                "letes as soon as it reaches a positive result.";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(15, 138);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(67, 13);
            this.label1.TabIndex = 11;
            this.label1.Text = "Timeout (ms)";
            // 
            // _timeoutTextBox
            // 
            this._timeoutTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._timeoutTextBox.Location = new System.Drawing.Point(88, 135);
            this._timeoutTextBox.Name = "_timeoutTextBox";
            this._timeoutTextBox.Size = new System.Drawing.Size(178, 20);
            this._timeoutTextBox.TabIndex = 10;
            // 
            // SimpleRead
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label1);
            this.Controls.Add(this._timeoutTextBox);
            this.Controls.Add(this._outputDescTextBox);
            this.Controls.Add(this._outputTextBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this._delayDescTextBox);
            this.Controls.Add(this.label2);
            this.Controls.Add(this._delayTextBox);
            this.Controls.Add(this._forceGroupBox);
            this.Controls.Add(this._valueTextBox);
            this.Controls.Add(this._valueLabel);
            this.Controls.Add(this._variableTextBox);
            this.Controls.Add(this._varibaleLabel);
            this.Controls.Add(this._outputLabel);
            this.MinimumSize = new System.Drawing.Size(281, 246);
            this.Name = "SimpleRead";
            this.Size = new System.Drawing.Size(281, 519);
            this._forceGroupBox.ResumeLayout(false);
            this._forceGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
