namespace PELTELOR.ElreVia.TestDriverFileIO.ConfigPages
{
    partial class ReadFromFilePage
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ReadFromFilePage));
            this._mainTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._fileLabel = new System.Windows.Forms.Label();
            this._variableLabel = new System.Windows.Forms.Label();
            this._fileTextBox = new System.Windows.Forms.TextBox();
            this._variableTextBox = new System.Windows.Forms.TextBox();
            this._readModeGroupBox = new System.Windows.Forms.GroupBox();
            this._readModeTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._readModeStringRadioButton = new System.Windows.Forms.RadioButton();
            this._readModeByteArrayRadioButton = new System.Windows.Forms.RadioButton();
            this._readModeListOfLinesRadioButton = new System.Windows.Forms.RadioButton();
            this._readModeListOfRegexMatchesRadioButton = new System.Windows.Forms.RadioButton();
            this._readModeTableCsvRadioButton = new System.Windows.Forms.RadioButton();
            this._readModeTableOfRegexGroupsRadioButton = new System.Windows.Forms.RadioButton();
            this._trimCheckBox = new System.Windows.Forms.CheckBox();
            this._encodingLabel = new System.Windows.Forms.Label();
            this._lineBreakLabel = new System.Windows.Forms.Label();
            this._fieldSeperatorLabel = new System.Windows.Forms.Label();
            this._encodingComboBox = new System.Windows.Forms.ComboBox();
            this._lineBreakComboBox = new System.Windows.Forms.ComboBox();
            this._fieldSeperatorComboBox = new System.Windows.Forms.ComboBox();
            this._regexGroupBox = new System.Windows.Forms.GroupBox();
            this._regexTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._regexTextBox = new System.Windows.Forms.TextBox();
            this._regexIgnoreCaseCheckBox = new System.Windows.Forms.CheckBox();
            this._regexCultureInvariantCheckBox = new System.Windows.Forms.CheckBox();
            this._regexMultiLineCheckBox = new System.Windows.Forms.CheckBox();
            this._regexSingleLineCheckBox = new System.Windows.Forms.CheckBox();
            this._fileButton = new System.Windows.Forms.Button();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._mainTableLayoutPanel.SuspendLayout();
            this._readModeGroupBox.SuspendLayout();
            this._readModeTableLayoutPanel.SuspendLayout();
            this._regexGroupBox.SuspendLayout();
            this._regexTableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _mainTableLayoutPanel
            // 
            resources.ApplyResources(this._mainTableLayoutPanel, "_mainTableLayoutPanel");
            this._mainTableLayoutPanel.Controls.Add(this._fileLabel, 0, 0);
            this._mainTableLayoutPanel.Controls.Add(this._variableLabel, 0, 1);
            this._mainTableLayoutPanel.Controls.Add(this._fileTextBox, 1, 0);
            this._mainTableLayoutPanel.Controls.Add(this._variableTextBox, 1, 1);
            this._mainTableLayoutPanel.Controls.Add(this._readModeGroupBox, 0, 2);
            this._mainTableLayoutPanel.Controls.Add(this._trimCheckBox, 0, 3);
            this._mainTableLayoutPanel.Controls.Add(this._encodingLabel, 0, 4);
            this._mainTableLayoutPanel.Controls.Add(this._lineBreakLabel, 0, 5);
            this._mainTableLayoutPanel.Controls.Add(this._fieldSeperatorLabel, 0, 6);
            this._mainTableLayoutPanel.Controls.Add(this._encodingComboBox, 1, 4);
            this._mainTableLayoutPanel.Controls.Add(this._lineBreakComboBox, 1, 5);
            this._mainTableLayoutPanel.Controls.Add(this._fieldSeperatorComboBox, 1, 6);
            this._mainTableLayoutPanel.Controls.Add(this._regexGroupBox, 0, 7);
            this._mainTableLayoutPanel.Controls.Add(this._fileButton, 2, 0);
            this._mainTableLayoutPanel.Name = "_mainTableLayoutPanel";
            // 
            // _fileLabel
            // 
            resources.ApplyResources(this._fileLabel, "_fileLabel");
            this._fileLabel.Name = "_fileLabel";
            // 
            // _variableLabel
            // 
            resources.ApplyResources(this._variableLabel, "_variableLabel");
            this._variableLabel.Name = "_variableLabel";
            // 
            // _fileTextBox
            // 
            resources.ApplyResources(this._fileTextBox, "_fileTextBox");
            this._fileTextBox.Name = "_fileTextBox";
            this._fileTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _variableTextBox
            // 
            resources.ApplyResources(this._variableTextBox, "_variableTextBox");
            this._mainTableLayoutPanel.SetColumnSpan(this._variableTextBox, 2);
            this._variableTextBox.Name = "_variableTextBox";
            this._variableTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _readModeGroupBox
            // 
            resources.ApplyResources(this._readModeGroupBox, "_readModeGroupBox");
            this._mainTableLayoutPanel.SetColumnSpan(this._readModeGroupBox, 3);
            this._readModeGroupBox.Controls.Add(this._readModeTableLayoutPanel);
            this._readModeGroupBox.Name = "_readModeGroupBox";
            this._readModeGroupBox.TabStop = false;
            // 
            // _readModeTableLayoutPanel
            // 
            resources.ApplyResources(this._readModeTableLayoutPanel, "_readModeTableLayoutPanel");
            this._readModeTableLayoutPanel.Controls.Add(this._readModeStringRadioButton, 0, 0);
            this._readModeTableLayoutPanel.Controls.Add(this._readModeByteArrayRadioButton, 1, 0);
            this._readModeTableLayoutPanel.Controls.Add(this._readModeListOfLinesRadioButton, 0, 1);
            this._readModeTableLayoutPanel.Controls.Add(this._readModeListOfRegexMatchesRadioButton, 1, 1);
            this._readModeTableLayoutPanel.Controls.Add(this._readModeTableCsvRadioButton, 0, 2);
            this._readModeTableLayoutPanel.Controls.Add(this._readModeTableOfRegexGroupsRadioButton, 1, 2);
            this._readModeTableLayoutPanel.Name = "_readModeTableLayoutPanel";
            // 
            // _readModeStringRadioButton
            // 
            resources.ApplyResources(this._readModeStringRadioButton, "_readModeStringRadioButton");
            this._readModeStringRadioButton.Name = "_readModeStringRadioButton";
            this._readModeStringRadioButton.TabStop = true;
            this._readModeStringRadioButton.UseVisualStyleBackColor = true;
            this._readModeStringRadioButton.CheckedChanged += new System.EventHandler(this._readModeStringRadioButton_CheckedChanged);
            this._readModeStringRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _readModeByteArrayRadioButton
            // 
            resources.ApplyResources(this._readModeByteArrayRadioButton, "_readModeByteArrayRadioButton");
            this._readModeByteArrayRadioButton.Name = "_readModeByteArrayRadioButton";
            this._readModeByteArrayRadioButton.TabStop = true;
            this._readModeByteArrayRadioButton.UseVisualStyleBackColor = true;
            this._readModeByteArrayRadioButton.CheckedChanged += new System.EventHandler(this._readModeByteArrayRadioButton_CheckedChanged);
            this._readModeByteArrayRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _readModeListOfLinesRadioButton
            // 
            resources.ApplyResources(this._readModeListOfLinesRadioButton, "_readModeListOfLinesRadioButton");
            this._readModeListOfLinesRadioButton.Name = "_readModeListOfLinesRadioButton";
            this._readModeListOfLinesRadioButton.TabStop = true;
            this._readModeListOfLinesRadioButton.UseVisualStyleBackColor = true;
            this._readModeListOfLinesRadioButton.CheckedChanged += new System.EventHandler(this._readModeListOfLinesRadioButton_CheckedChanged);
            this._readModeListOfLinesRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _readModeListOfRegexMatchesRadioButton
            // 
            resources.ApplyResources(this._readModeListOfRegexMatchesRadioButton, "_readModeListOfRegexMatchesRadioButton");
            this._readModeListOfRegexMatchesRadioButton.Name = "_readModeListOfRegexMatchesRadioButton";
            this._readModeListOfRegexMatchesRadioButton.TabStop = true;
            this._readModeListOfRegexMatchesRadioButton.UseVisualStyleBackColor = true;
            this._readModeListOfRegexMatchesRadioButton.CheckedChanged += new System.EventHandler(this._readModeListOfRegexMatchesRadioButton_CheckedChanged);
            this._readModeListOfRegexMatchesRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _readModeTableCsvRadioButton
            // 
            resources.ApplyResources(this._readModeTableCsvRadioButton, "_readModeTableCsvRadioButton");
            this._readModeTableCsvRadioButton.Name = "_readModeTableCsvRadioButton";
            this._readModeTableCsvRadioButton.TabStop = true;
            this._readModeTableCsvRadioButton.UseVisualStyleBackColor = true;
            this._readModeTableCsvRadioButton.CheckedChanged += new System.EventHandler(this._readModeTableCsvRadioButton_CheckedChanged);
            this._readModeTableCsvRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _readModeTableOfRegexGroupsRadioButton
            // 
            resources.ApplyResources(this._readModeTableOfRegexGroupsRadioButton, "_readModeTableOfRegexGroupsRadioButton");
            this._readModeTableOfRegexGroupsRadioButton.Name = "_readModeTableOfRegexGroupsRadioButton";
            this._readModeTableOfRegexGroupsRadioButton.TabStop = true;
            this._readModeTableOfRegexGroupsRadioButton.UseVisualStyleBackColor = true;
            this._readModeTableOfRegexGroupsRadioButton.CheckedChanged += new System.EventHandler(this._readModeTableOfRegexGroupsRadioButton_CheckedChanged);
            this._readModeTableOfRegexGroupsRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _trimCheckBox
            // 
            resources.ApplyResources(this._trimCheckBox, "_trimCheckBox");
            this._mainTableLayoutPanel.SetColumnSpan(this._trimCheckBox, 3);
            this._trimCheckBox.Name = "_trimCheckBox";
            this._trimCheckBox.UseVisualStyleBackColor = true;
            this._trimCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _encodingLabel
            // 
            resources.ApplyResources(this._encodingLabel, "_encodingLabel");
            this._encodingLabel.Name = "_encodingLabel";
            this._toolTip.SetToolTip(this._encodingLabel, resources.GetString("_encodingLabel.ToolTip"));
            // 
            // _lineBreakLabel
            // 
            resources.ApplyResources(this._lineBreakLabel, "_lineBreakLabel");
            this._lineBreakLabel.Name = "_lineBreakLabel";
            // 
            // _fieldSeperatorLabel
            // 
            resources.ApplyResources(this._fieldSeperatorLabel, "_fieldSeperatorLabel");
            this._fieldSeperatorLabel.Name = "_fieldSeperatorLabel";
            // 
            // _encodingComboBox
            // 
            resources.ApplyResources(this._encodingComboBox, "_encodingComboBox");
            this._mainTableLayoutPanel.SetColumnSpan(this._encodingComboBox, 2);
            this._encodingComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._encodingComboBox.FormattingEnabled = true;
            this._encodingComboBox.Name = "_encodingComboBox";
            this._toolTip.SetToolTip(this._encodingComboBox, resources.GetString("_encodingComboBox.ToolTip"));
            this._encodingComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _lineBreakComboBox
            // 
            resources.ApplyResources(this._lineBreakComboBox, "_lineBreakComboBox");
            this._mainTableLayoutPanel.SetColumnSpan(this._lineBreakComboBox, 2);
            this._lineBreakComboBox.FormattingEnabled = true;
            this._lineBreakComboBox.Name = "_lineBreakComboBox";
            this._lineBreakComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _fieldSeperatorComboBox
            // 
            resources.ApplyResources(this._fieldSeperatorComboBox, "_fieldSeperatorComboBox");
            this._mainTableLayoutPanel.SetColumnSpan(this._fieldSeperatorComboBox, 2);
            this._fieldSeperatorComboBox.FormattingEnabled = true;
            this._fieldSeperatorComboBox.Name = "_fieldSeperatorComboBox";
            this._fieldSeperatorComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _regexGroupBox
            // 
            resources.ApplyResources(this._regexGroupBox, "_regexGroupBox");
            this._mainTableLayoutPanel.SetColumnSpan(this._regexGroupBox, 3);
            this._regexGroupBox.Controls.Add(this._regexTableLayoutPanel);
            this._regexGroupBox.Name = "_regexGroupBox";
            this._regexGroupBox.TabStop = false;
            // 
            // _regexTableLayoutPanel
            // 
            resources.ApplyResources(this._regexTableLayoutPanel, "_regexTableLayoutPanel");
            this._regexTableLayoutPanel.Controls.Add(this._regexTextBox, 0, 0);
            this._regexTableLayoutPanel.Controls.Add(this._regexIgnoreCaseCheckBox, 0, 1);
            this._regexTableLayoutPanel.Controls.Add(this._regexCultureInvariantCheckBox, 1, 1);
            this._regexTableLayoutPanel.Controls.Add(this._regexMultiLineCheckBox, 0, 2);
            this._regexTableLayoutPanel.Controls.Add(this._regexSingleLineCheckBox, 1, 2);
            this._regexTableLayoutPanel.Name = "_regexTableLayoutPanel";
            // 
            // _regexTextBox
            // 
            resources.ApplyResources(this._regexTextBox, "_regexTextBox");
            this._regexTableLayoutPanel.SetColumnSpan(this._regexTextBox, 2);
            this._regexTextBox.Name = "_regexTextBox";
            this._regexTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _regexIgnoreCaseCheckBox
            // 
            resources.ApplyResources(this._regexIgnoreCaseCheckBox, "_regexIgnoreCaseCheckBox");
            this._regexIgnoreCaseCheckBox.Name = "_regexIgnoreCaseCheckBox";
            this._regexIgnoreCaseCheckBox.UseVisualStyleBackColor = true;
            this._regexIgnoreCaseCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _regexCultureInvariantCheckBox
            // 
            resources.ApplyResources(this._regexCultureInvariantCheckBox, "_regexCultureInvariantCheckBox");
            this._regexCultureInvariantCheckBox.Checked = true;
            this._regexCultureInvariantCheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this._regexCultureInvariantCheckBox.Name = "_regexCultureInvariantCheckBox";
            this._regexCultureInvariantCheckBox.UseVisualStyleBackColor = true;
            this._regexCultureInvariantCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _regexMultiLineCheckBox
            // 
            resources.ApplyResources(this._regexMultiLineCheckBox, "_regexMultiLineCheckBox");
            this._regexMultiLineCheckBox.Name = "_regexMultiLineCheckBox";
            this._regexMultiLineCheckBox.UseVisualStyleBackColor = true;
            this._regexMultiLineCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _regexSingleLineCheckBox
            // 
            resources.ApplyResources(this._regexSingleLineCheckBox, "_regexSingleLineCheckBox");
            this._regexSingleLineCheckBox.Name = "_regexSingleLineCheckBox";
            this._regexSingleLineCheckBox.UseVisualStyleBackColor = true;
            this._regexSingleLineCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
            // 
            // _fileButton
            // 
            resources.ApplyResources(this._fileButton, "_fileButton");
            this._fileButton.Name = "_fileButton";
            this._fileButton.UseVisualStyleBackColor = true;
            this._fileButton.Click += new System.EventHandler(this._fileButton_Click);
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // ReadFromFilePage
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._mainTableLayoutPanel);
            this.Name = "ReadFromFilePage";
            this._mainTableLayoutPanel.ResumeLayout(false);
            this._mainTableLayoutPanel.PerformLayout();
            this._readModeGroupBox.ResumeLayout(false);
            this._readModeGroupBox.PerformLayout();
            this._readModeTableLayoutPanel.ResumeLayout(false);
            this._readModeTableLayoutPanel.PerformLayout();
            this._regexGroupBox.ResumeLayout(false);
            this._regexGroupBox.PerformLayout();
            this._regexTableLayoutPanel.ResumeLayout(false);
            this._regexTableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel _mainTableLayoutPanel;
        private System.Windows.Forms.Label _fileLabel;
        private System.Windows.Forms.Label _variableLabel;
        private System.Windows.Forms.TextBox _fileTextBox;
        private System.Windows.Forms.TextBox _variableTextBox;
        private System.Windows.Forms.GroupBox _readModeGroupBox;
        private System.Windows.Forms.CheckBox _trimCheckBox;
        private System.Windows.Forms.Label _encodingLabel;
        private System.Windows.Forms.Label _lineBreakLabel;
        private System.Windows.Forms.Label _fieldSeperatorLabel;
        private System.Windows.Forms.ComboBox _encodingComboBox;
        private System.Windows.Forms.ComboBox _lineBreakComboBox;
        private System.Windows.Forms.ComboBox _fieldSeperatorComboBox;
        private System.Windows.Forms.GroupBox _regexGroupBox;
        private System.Windows.Forms.Button _fileButton;
        private System.Windows.Forms.TableLayoutPanel _readModeTableLayoutPanel;
        private System.Windows.Forms.RadioButton _readModeStringRadioButton;
        private System.Windows.Forms.RadioButton _readModeByteArrayRadioButton;
        private System.Windows.Forms.RadioButton _readModeListOfLinesRadioButton;
        private System.Windows.Forms.RadioButton _readModeListOfRegexMatchesRadioButton;
        private System.Windows.Forms.RadioButton _readModeTableCsvRadioButton;
        private System.Windows.Forms.RadioButton _readModeTableOfRegexGroupsRadioButton;
        private System.Windows.Forms.TableLayoutPanel _regexTableLayoutPanel;
        private System.Windows.Forms.TextBox _regexTextBox;
        private System.Windows.Forms.CheckBox _regexIgnoreCaseCheckBox;
        private System.Windows.Forms.CheckBox _regexCultureInvariantCheckBox;
        private System.Windows.Forms.CheckBox _regexMultiLineCheckBox;
        private System.Windows.Forms.CheckBox _regexSingleLineCheckBox;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.ToolTip _toolTip;
    }
}
