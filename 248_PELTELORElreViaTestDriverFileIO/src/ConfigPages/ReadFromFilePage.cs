using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverFileIO.ConfigPages
{
    /// <summary>
    /// This page is shown in the test case configurator and allows to configure a <see cref="TestActionReadFromFile"/> test action.
    /// </summary>
	[AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_fileio_readfromfile.htm")]
    public partial class ReadFromFilePage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// The predefined encoding string for a encoding menu entry.
        /// </summary>
        readonly string _defaultEncodingString = string.Format(Strings.Encoding_Default_X0, Encoding.Default.EncodingName);
        readonly ITestAction _action;
        readonly ITestDataAccess _dataAccess;

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadFromFilePage"/> class.
        /// </summary>
        public ReadFromFilePage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReadFromFilePage"/> class and sets the test action to configure.
        /// </summary>
        /// <param name="action">The test action to configure.</param>
        public ReadFromFilePage(ITestAction action) : this()
        {
            // Reload and Save use _action and _dataAccess, so only this overload gives a page that
            // can load or save.
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(_action);

            _encodingComboBox.Items.Add(Strings.Encoding_ASCIIUTF8);
            _encodingComboBox.Items.Add(_defaultEncodingString);
            // The entries are escape text: a backslash followed by a letter, not control
            // characters. The combo box is editable, so free text is stored as typed.
            _lineBreakComboBox.Items.AddRange(new string[] { "\\r\\n", "\\n" });
            _fieldSeperatorComboBox.Items.AddRange(TestActionReadFromFile.FIELD_SEPERATORS);

            // Only the text and byte array modes stay visible. The other four modes, line break,
            // field separator and the regex group are hidden.
            EnableAdvancedParts(false);

            // Negative padding pulls the error icon over the control's right edge. Combo boxes get
            // 30 pixels instead of 20, so their icon sits further in than on the text boxes.
            _errorProvider.SetIconPadding(_fileTextBox, -20);
            _errorProvider.SetIconPadding(_variableTextBox, -20);
            _errorProvider.SetIconPadding(_readModeGroupBox, -20);
            _errorProvider.SetIconPadding(_encodingComboBox, -30);
            _errorProvider.SetIconPadding(_lineBreakComboBox, -30);
            _errorProvider.SetIconPadding(_fieldSeperatorComboBox, -30);
            _errorProvider.SetIconPadding(_regexTextBox, -20);
        }

        #region ITestConfigurationEditor

        /// <summary>
        /// Gets the name of the configuration page.
        /// </summary>
        /// <value>The page name is always null, because the editor title is already taken for specifying the page name.</value>
        public string PageName
        {
            get { return null; }
        }

        /// <summary>
        /// Gets the user control that represents the configuration page we return.
        /// </summary>
        /// <value>The user control.</value>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Reloads the GUI with the values configured in the test action.
        /// </summary>
        public void Reload()
        {
            _fileTextBox.Text = _dataAccess.ReadString("FilePath", string.Empty);
            _variableTextBox.Text = _dataAccess.ReadString("Variable", string.Empty);

            ReadMode readMode;
            // A missing or unknown name falls back to String. A numeric string can parse to an
            // undefined value, which hits the default branch and leaves the radio buttons as they
            // were.
            if (!Enum.TryParse(_dataAccess.ReadString("ReadMode", ReadMode.String.ToString()), out readMode)) readMode = ReadMode.String;
            // The mode is applied before the regex check boxes are read. Checking the regex groups
            // radio button forces MultiLine on, and the stored MultiLine value read later must
            // win.
            switch (readMode)
            {
                case ReadMode.String:                   _readModeStringRadioButton.Checked = true; break;
                case ReadMode.ByteArray:                _readModeByteArrayRadioButton.Checked = true; break;
                case ReadMode.ListOfLines:              _readModeListOfLinesRadioButton.Checked = true; break;
                case ReadMode.ListOfRegexMatches:       _readModeListOfRegexMatchesRadioButton.Checked = true; break;
                case ReadMode.TableCSV:                 _readModeTableCsvRadioButton.Checked = true; break;
                case ReadMode.TableOfRegexGroups:       _readModeTableOfRegexGroupsRadioButton.Checked = true; break;
                default:                                break;
            }

            _trimCheckBox.Checked = _dataAccess.ReadBool("TrimWhitespaces", false);
            // Only "Default", in any case, selects the system default entry. Any other value,
            // including a missing one, shows the ASCII/UTF-8 entry, and the next Save writes
            // "UTF-8" for it.
            if (_dataAccess.ReadString("Encoding", "ASCII").Equals("Default", StringComparison.OrdinalIgnoreCase))
                _encodingComboBox.SelectedItem = _defaultEncodingString;
            else
                _encodingComboBox.SelectedItem = Strings.Encoding_ASCIIUTF8;

            // The defaults here are also escape text, matching the entries added in the
            // constructor.
            _lineBreakComboBox.Text = _dataAccess.ReadString("LineBreak", "\\r\\n");
            _fieldSeperatorComboBox.Text = _dataAccess.ReadString("FieldSeperator", "\\t");

            _regexTextBox.Text = _dataAccess.ReadString("Regex", string.Empty);
            _regexIgnoreCaseCheckBox.Checked = _dataAccess.ReadBool("IgnoreCase", false);
            _regexCultureInvariantCheckBox.Checked = _dataAccess.ReadBool("CultureInvariant", true);
            _regexMultiLineCheckBox.Checked = _dataAccess.ReadBool("MultiLine", false);
            _regexSingleLineCheckBox.Checked = _dataAccess.ReadBool("SingleLine", false);

            // create default values
            if (_action.Configuration.Count == 0) Save();

            string stMessage;
            Control failedControl;
            // This call only refreshes the error icons. Its result and out values are ignored.
            Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Saves the configuration and validates it.
        /// </summary>
        /// <param name="stMessage">The error message for the failed validation. See remarks for more details.</param>
        /// <param name="failedControl">The failed control.</param>
        /// <returns>
        /// <c>True</c> if the configuration is valid, <c>false</c> otherwise.
        /// </returns>
        /// <remarks>All outputs of the parameters are undefined, if the method returns true (that means if the configuration is valid).
        /// If the method return false the caller expects that the parameters will be set to sensible values.</remarks>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // Save must run first. Validation checks the action's stored configuration, not the
            // controls.
            Save();
            return Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Handle standard editor commands like copy and paste.
        /// </summary>
        /// <param name="commandGuid">Unique ID of the standard command</param>
        /// <returns>True, if the command is supported and handled</returns>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        /// <summary>
        /// Handle standard editor commands like copy and paste.
        /// </summary>
        /// <param name="commandGuid">Unique ID of the standard command</param>
        /// <exception cref="System.InvalidOperationException">always, because no standard command is supported</exception>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        #endregion

        void _fileButton_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            // The dialog opens on the current path if one is set.
            if (!string.IsNullOrEmpty(_fileTextBox.Text)) ofd.FileName = _fileTextBox.Text;
            if (ofd.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
            {
                _fileTextBox.Text = ofd.FileName;
                // Setting Text in code does not raise Validating, so the new path is saved and
                // checked here.
                OnValidating_SaveAndValidate(this, new CancelEventArgs());
            }
        }

        void _readModeStringRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on the button losing the check as well as on the one gaining
            // it, so only the checked one adjusts the controls.
            if (_readModeStringRadioButton.Checked)
            {
                _trimCheckBox.Enabled = true;
                _encodingComboBox.Enabled = true;
                _lineBreakComboBox.Enabled = false;
                _fieldSeperatorComboBox.Enabled = false;
                _regexGroupBox.Enabled = false;
            }
        }

        void _readModeByteArrayRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_readModeByteArrayRadioButton.Checked)
            {
                // Bytes are not decoded, so trim and encoding do not apply.
                _trimCheckBox.Enabled = false;
                _encodingComboBox.Enabled = false;
                _lineBreakComboBox.Enabled = false;
                _fieldSeperatorComboBox.Enabled = false;
                _regexGroupBox.Enabled = false;
            }
        }

        void _readModeListOfLinesRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_readModeListOfLinesRadioButton.Checked)
            {
                _trimCheckBox.Enabled = true;
                _encodingComboBox.Enabled = true;
                _lineBreakComboBox.Enabled = true;
                _fieldSeperatorComboBox.Enabled = false;
                _regexGroupBox.Enabled = false;
            }
        }

        void _readModeListOfRegexMatchesRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_readModeListOfRegexMatchesRadioButton.Checked)
            {
                _trimCheckBox.Enabled = true;
                _encodingComboBox.Enabled = true;
                _lineBreakComboBox.Enabled = false;
                _fieldSeperatorComboBox.Enabled = false;
                _regexGroupBox.Enabled = true;
            }
        }

        void _readModeTableCsvRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_readModeTableCsvRadioButton.Checked)
            {
                _trimCheckBox.Enabled = true;
                _encodingComboBox.Enabled = true;
                _lineBreakComboBox.Enabled = true;
                _fieldSeperatorComboBox.Enabled = true;
                _regexGroupBox.Enabled = false;
            }
        }

        void _readModeTableOfRegexGroupsRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_readModeTableOfRegexGroupsRadioButton.Checked)
            {
                _trimCheckBox.Enabled = true;
                _encodingComboBox.Enabled = true;
                _lineBreakComboBox.Enabled = false;
                _fieldSeperatorComboBox.Enabled = false;
                _regexGroupBox.Enabled = true;
                // Each table row comes from one match, so line anchors are switched on. The user
                // can still clear the box afterwards.
                _regexMultiLineCheckBox.Checked = true;
            }
        }

        void EnableAdvancedParts(bool enable)
        {
            _readModeListOfLinesRadioButton.Visible = enable;
            _readModeListOfRegexMatchesRadioButton.Visible = enable;
            _readModeTableCsvRadioButton.Visible = enable;
            _readModeTableOfRegexGroupsRadioButton.Visible = enable;

            _lineBreakLabel.Visible = enable;
            _lineBreakComboBox.Visible = enable;

            _fieldSeperatorLabel.Visible = enable;
            _fieldSeperatorComboBox.Visible = enable;

            _regexGroupBox.Visible = enable;
        }

        #region Editor groups

        /// <summary>
        /// Saves all changed data to the test action.
        /// </summary>
        public void Save()
        {
            _dataAccess.UpdateString("FilePath", _fileTextBox.Text);
            _dataAccess.UpdateString("Variable", _variableTextBox.Text);

            // If no radio button is checked, the stored ReadMode is left unchanged.
            if (_readModeStringRadioButton.Checked) _dataAccess.UpdateString("ReadMode", ReadMode.String.ToString());
            else if (_readModeByteArrayRadioButton.Checked) _dataAccess.UpdateString("ReadMode", ReadMode.ByteArray.ToString());
            else if (_readModeListOfLinesRadioButton.Checked) _dataAccess.UpdateString("ReadMode", ReadMode.ListOfLines.ToString());
            else if (_readModeListOfRegexMatchesRadioButton.Checked) _dataAccess.UpdateString("ReadMode", ReadMode.ListOfRegexMatches.ToString());
            else if (_readModeTableCsvRadioButton.Checked) _dataAccess.UpdateString("ReadMode", ReadMode.TableCSV.ToString());
            else if (_readModeTableOfRegexGroupsRadioButton.Checked) _dataAccess.UpdateString("ReadMode", ReadMode.TableOfRegexGroups.ToString());

            // Keys the selected mode does not use are removed, so the configuration holds only
            // relevant entries. Reload then falls back to its defaults for the removed ones.
            if (!_readModeByteArrayRadioButton.Checked)
            {
                _dataAccess.UpdateBool("TrimWhitespaces", _trimCheckBox.Checked);
                // SelectedItem is an object. A null or any other item compares unequal, so "UTF-8"
                // is written.
                if (_defaultEncodingString.Equals(_encodingComboBox.SelectedItem))
                    _dataAccess.UpdateString("Encoding", "Default");
                else
                    _dataAccess.UpdateString("Encoding", "UTF-8");
            }
            else
            {
                _dataAccess.Remove("TrimWhitespaces");
                _dataAccess.Remove("Encoding");
            }

        	// Line break applies to list of lines and delimited table only. Field separator
        	// applies to the delimited table only.
        	if (_readModeListOfLinesRadioButton.Checked || _readModeTableCsvRadioButton.Checked)
                _dataAccess.UpdateString("LineBreak", _lineBreakComboBox.Text);
            else
                _dataAccess.Remove("LineBreak");

        	if (_readModeTableCsvRadioButton.Checked)
                _dataAccess.UpdateString("FieldSeperator", _fieldSeperatorComboBox.Text);
            else
                _dataAccess.Remove("FieldSeperator");

        	// Regex text and all four flags are kept or removed together.
        	if (_readModeListOfRegexMatchesRadioButton.Checked || _readModeTableOfRegexGroupsRadioButton.Checked)
            {
                _dataAccess.UpdateString("Regex", _regexTextBox.Text);
                _dataAccess.UpdateBool("IgnoreCase", _regexIgnoreCaseCheckBox.Checked);
                _dataAccess.UpdateBool("CultureInvariant", _regexCultureInvariantCheckBox.Checked);
                _dataAccess.UpdateBool("MultiLine", _regexMultiLineCheckBox.Checked);
                _dataAccess.UpdateBool("SingleLine", _regexSingleLineCheckBox.Checked);
            }
            else
            {
                _dataAccess.Remove("Regex");
                _dataAccess.Remove("IgnoreCase");
                _dataAccess.Remove("CultureInvariant");
                _dataAccess.Remove("MultiLine");
                _dataAccess.Remove("SingleLine");
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance can be saved.
        /// </summary>
        /// <value><c>True</c> if this instance can be saved; otherwise, <c>false</c>.</value>
        public bool CanSave
        {
            get { return true; }
        }
		
		/// <summary>
		/// Validates the current settings in the GUI and sets error informations.
		/// </summary>
		/// <param name="stMessage">The error message for the failed validation. See remarks for more details.</param>
		/// <param name="failedControl">The failed control.</param>
		/// <returns>
		/// <c>True</c> if the configuration is valid, <c>false</c> otherwise.
		/// </returns>
	    /// <remarks>All outputs of the parameters are undefined, if the method returns true (that means if the configuration is valid).
	    /// If the method return false the caller expects that the parameters will be set to sensible values.</remarks>
        bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;

            // All icons are cleared first. Otherwise an icon from an earlier run stays after its
            // entry has been corrected.
            _errorProvider.SetError(_fileTextBox, "");
            _errorProvider.SetError(_variableTextBox, "");
            _errorProvider.SetError(_readModeGroupBox, "");
            _errorProvider.SetError(_trimCheckBox, "");
            _errorProvider.SetError(_encodingComboBox, "");
            _errorProvider.SetError(_lineBreakComboBox, "");
            _errorProvider.SetError(_fieldSeperatorComboBox, "");
            _errorProvider.SetError(_regexTextBox, "");
            _errorProvider.SetError(_regexIgnoreCaseCheckBox, "");
            _errorProvider.SetError(_regexCultureInvariantCheckBox, "");
            _errorProvider.SetError(_regexMultiLineCheckBox, "");
            _errorProvider.SetError(_regexSingleLineCheckBox, "");

            ICollection<IMessage> validationMessages;
            // The action's own validation is preferred. The static check is used only when the
            // action does not implement IValidateableObject.
            IValidateableObject validateable = _action as IValidateableObject;
            if (validateable != null)
            {
                validateable.Validate();
                validationMessages = validateable.ValidationMessages;
            }
            else
            {
                validationMessages = TestActionReadFromFile.ValidateConfiguration(_action);
            }
            // A null or empty message collection means the configuration is valid.
            if (validationMessages == null || validationMessages.Count == 0) return true;
            foreach(IMessage message in validationMessages)
            {
                IConfigurationMessage cm = message as IConfigurationMessage;
                // Messages not tied to a configuration key, and keys not listed below, show no
                // icon and do not make the page invalid.
                if (cm == null) continue;
                switch (cm.Name)
                {
                    // The first mapped message supplies the returned text and control. Every
                    // mapped message sets its icon, and a later message for the same key replaces
                    // the earlier text.
                    case "FilePath":			if (failedControl == null) { stMessage = cm.Text; failedControl = _fileTextBox; }					_errorProvider.SetError(_fileTextBox, cm.Text); break;
                    case "Variable":			if (failedControl == null) { stMessage = cm.Text; failedControl = _variableTextBox; }				_errorProvider.SetError(_variableTextBox, cm.Text); break;
                    case "ReadMode":			if (failedControl == null) { stMessage = cm.Text; failedControl = _readModeGroupBox; }				_errorProvider.SetError(_readModeGroupBox, cm.Text); break;
                    case "TrimWhitespaces":		if (failedControl == null) { stMessage = cm.Text; failedControl = _trimCheckBox; }					_errorProvider.SetError(_trimCheckBox, cm.Text); break;
                    case "Encoding":			if (failedControl == null) { stMessage = cm.Text; failedControl = _encodingComboBox; }				_errorProvider.SetError(_encodingComboBox, cm.Text); break;
                    case "LineBreak":			if (failedControl == null) { stMessage = cm.Text; failedControl = _lineBreakComboBox; }				_errorProvider.SetError(_lineBreakComboBox, cm.Text); break;
                    case "FieldSeperator":		if (failedControl == null) { stMessage = cm.Text; failedControl = _fieldSeperatorComboBox; }		_errorProvider.SetError(_fieldSeperatorComboBox, cm.Text); break;
                    case "Regex":				if (failedControl == null) { stMessage = cm.Text; failedControl = _regexTextBox; }					_errorProvider.SetError(_regexTextBox, cm.Text); break;
                    case "IgnoreCase":			if (failedControl == null) { stMessage = cm.Text; failedControl = _regexIgnoreCaseCheckBox; }		_errorProvider.SetError(_regexIgnoreCaseCheckBox, cm.Text); break;
                    case "CultureInvariant":	if (failedControl == null) { stMessage = cm.Text; failedControl = _regexCultureInvariantCheckBox; }	_errorProvider.SetError(_regexCultureInvariantCheckBox, cm.Text); break;
                    case "MultiLine":			if (failedControl == null) { stMessage = cm.Text; failedControl = _regexMultiLineCheckBox; }		_errorProvider.SetError(_regexMultiLineCheckBox, cm.Text); break;
                    case "SingleLine":			if (failedControl == null) { stMessage = cm.Text; failedControl = _regexSingleLineCheckBox; }		_errorProvider.SetError(_regexSingleLineCheckBox, cm.Text); break;
                }
            }
            // The result is false exactly when at least one message matched a listed key.
            return failedControl == null;
        }

        /// <summary>
        /// e.Cancel is never set, so focus may leave an invalid entry. Errors are shown only by the
        /// icons.
        /// </summary>
        void OnValidating_SaveAndValidate(object sender, CancelEventArgs e) { string stMessage; Control failedControl; SaveAndValidate(out stMessage, out failedControl); }

        #endregion Editor groups
    }
}
