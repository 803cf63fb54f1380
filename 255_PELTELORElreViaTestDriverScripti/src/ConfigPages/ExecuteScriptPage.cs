/*
 * Provides the configuration page where a test action's Python script is edited, highlighted,
 * checked for syntax, and imported from or exported to a file. Reload copies the stored "Command"
 * and "ShowTabs" values into the editor and checkbox, and Save writes them back. Validate runs the
 * action's validation and turns each configuration message into an error icon on the control whose
 * key it names. Only the constructor that takes an action sets _action, _dataAccess and
 * _tabExtension, so the data and tab-display methods need that constructor. Import replaces the
 * text and then saves and validates, while export picks a file encoding from markers in the script
 * or from the characters it contains.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverScripting.ConfigPages
{
    /// <summary>
    /// Configration of a command string
    /// </summary>
    [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_scripting_executescript.htm")]
    public partial class ExecuteScriptPage : UserControl, ITestCaseConfiguratorPage2
    {
        /// <summary>
        /// Import and export both pass this same key to FileDialogHelper, so the two dialogs share
        /// one saved dialog state.
        /// </summary>
        private static readonly Guid FILE_DIALOG_STATE_GUID = new Guid("{BD0BBD80-3D87-4328-90D9-B64851B954E2}");

        /// <summary>
        /// The action whose configuration this page edits; it stays null when the parameterless
        /// constructor is used.
        /// </summary>
        private readonly ITestAction _action;
        /// <summary>
        /// Built from _action and used to read and write the named values "Command" and "ShowTabs".
        /// </summary>
        private readonly ITestDataAccess _dataAccess;
        /// <summary>
        /// One instance is created for the page's lifetime, so the Contains check and
        /// RemoveExtension in UpdateDisplayTabs act on the same object that was added.
        /// </summary>
        private readonly TextAreaExtension _tabExtension;

        /// <summary>
        /// Initializes a new instance of the ExecuteScriptPage class.
        /// </summary>
        public ExecuteScriptPage()
        {
            // The ": this()" chain runs this first, so the editor and other controls exist before
            // the action constructor configures them.
            InitializeComponent();
        }

        public ExecuteScriptPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);

            // Set default syntax colors
            _pythonScriptSynEdControl.Properties.SyntaxStyles[(int)Style.COMMENT] = new SyntaxStyle(_pythonScriptSynEdControl.Properties, Color.Teal, _pythonScriptSynEdControl.Properties.SyntaxStyles[(int)Style.DEFAULT].BackgroundColor, FontStyle.Regular);
            // The keyword and string styles, like the comment style, reuse the DEFAULT style's
            // background, so only the foreground colour changes.
            _pythonScriptSynEdControl.Properties.SyntaxStyles[(int)Style.KEYWORD] = new SyntaxStyle(_pythonScriptSynEdControl.Properties, Color.MediumBlue, _pythonScriptSynEdControl.Properties.SyntaxStyles[(int)Style.DEFAULT].BackgroundColor, FontStyle.Regular);
            _pythonScriptSynEdControl.Properties.SyntaxStyles[(int)Style.STRING] = new SyntaxStyle(_pythonScriptSynEdControl.Properties, Color.Olive, _pythonScriptSynEdControl.Properties.SyntaxStyles[(int)Style.DEFAULT].BackgroundColor, FontStyle.Regular);

            // Set python lexer for syntax highlighting
            _pythonScriptSynEdControl.Buffer.TokenMarker = new PythonTokenMarker();

            // A tab is drawn four columns wide in the editor.
            _pythonScriptSynEdControl.Properties.TabSize = 4;
            _pythonScriptSynEdControl.Properties.Font = TextEditorOptions.Font;
            _pythonScriptSynEdControl.Properties.FontSize = TextEditorOptions.FontSize;

            // The extension is only created here; UpdateDisplayTabs attaches it when Reload or the
            // checkbox turns tab display on.
            _tabExtension = new TabCharactersExtension(_pythonScriptSynEdControl);

            // A negative padding draws the error icon 20 pixels inside the editor's edge instead
            // of outside it.
            _errorProvider.SetIconPadding(_pythonScriptSynEdControl, -20);
        }

        #region ITestCaseConfiguratorPage
        /// <summary>
        /// Gets the name of the configuration page.
        /// </summary>
        /// <seealso cref="PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfiguratorPage.PageName"/>
        public string PageName
        {
            get { return Strings.ExecuteScriptPage_PageName_PythonScript; }
        }

        /// <summary>
        /// Gets the control associated with the configuration page UI.
        /// </summary>
        /// <seealso cref="PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfiguratorPage.Control"/>
        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Reloads the data from the configuration item into the UI.
        /// </summary>
        /// <seealso cref="PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfiguratorPage.Reload"/>
        public void Reload()
        {
            // Missing values fall back to an empty script and to tabs shown.
            _pythonScriptSynEdControl.Text = _dataAccess.ReadString("Command", string.Empty);
            _displayTabsCheckBox.Checked = _dataAccess.ReadBool("ShowTabs", true);
            // Called explicitly because assigning Checked the value it already has raises no
            // CheckedChanged, which would leave the extension state out of step.
            UpdateDisplayTabs();
            // For a new action with no configuration entries, the defaults just loaded are written
            // at once, so the stored configuration holds both keys before validation runs.
            if (_action.Configuration.Count == 0)
            {
                Save();
            }
            // Validate runs here only to refresh the error icons; its result and out values are
            // discarded.
            string stMessage;
            Control failedControl;
            Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Saves the data into the configuration item and validates the entered data.
        /// </summary>
        /// <param name="stMessage">Returns a user defined error message in case the validation process failed.</param>
        /// <param name="failedControl">In case the validation failed the failed <see cref="Control"/> is returned.</param>
        /// <returns>Returns <c>true</c> if the save process was successful, otherwise <c>false</c> and the message/control which caused that.</returns>
        /// <seealso cref="PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfiguratorPage.SaveAndValidate"/>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            // Save must come first because Validate checks the action's stored configuration, not
            // the controls.
            Save();
            return Validate(out stMessage, out failedControl);
        }

        /// <summary>
        /// Saves the data into the configuration item.
        /// </summary>
        /// <seealso cref="PELTELOR.ElreVia.TestManager.Editor.ITestCaseConfiguratorPage.Save"/>
        public void Save()
        {
            // The text is stored exactly as typed; tabs and spaces are not converted.
            _dataAccess.UpdateString("Command", _pythonScriptSynEdControl.Text);
            _dataAccess.UpdateBool("ShowTabs", _displayTabsCheckBox.Checked);
        }

        public bool CanSave
        {
            get { return true; }
        }

        /// <summary>
        /// Validates the entered data.
        /// </summary>
        /// <param name="stMessage">Returns a user defined error message in case the validation process failed.</param>
        /// <param name="failedControl">In case the check validation failed the failed <see cref="Control"/> is returned.</param>
        /// <returns>Returns <c>true</c> if the validation process was successful, otherwise <c>false</c> and the message/control which caused that.</returns>
        private bool Validate(out string stMessage, out Control failedControl)
        {
            // Both icons are cleared first so a field that is now valid loses its old error; an
            // empty string removes an ErrorProvider error.
            stMessage = null;
            failedControl = null;

            _errorProvider.SetError(_pythonScriptSynEdControl, string.Empty);
            _errorProvider.SetError(_displayTabsCheckBox, string.Empty);

            ICollection<IMessage> validationMessages;
            // An action that validates itself is asked directly; any other action is validated
            // through the TestRunner singleton.
            var v = _action as IValidateableObject;
            if (v != null)
            {
                v.Validate();
                validationMessages = v.ValidationMessages;
            }
            else
            {
                validationMessages = TestRunner.Instance.ValidateConfiguration(_action);
            }

            // A null or empty message collection means the configuration is valid.
            if (validationMessages == null || validationMessages.Count == 0)
                return true;
            IConfigurationMessage m;
            foreach (IMessage message in validationMessages)
            {
                m = message as IConfigurationMessage;
                // Messages that are not configuration messages are skipped and never make the page
                // fail.
                if (m == null)
                    continue;
                // Names are matched against the same keys Save writes; a configuration message
                // with any other name is ignored and leaves the result true.
                switch (m.Name)
                {
                    case @"Command":
                        // Only the first matching message sets stMessage and failedControl, but
                        // every message sets an icon. For example, with two "Command" messages,
                        // stMessage holds the first text while the icon shows the second.
                        if (failedControl == null)
                        {
                            stMessage = m.Text;
                            failedControl = _pythonScriptSynEdControl;
                        }
                        _errorProvider.SetError(_pythonScriptSynEdControl, m.Text);
                        break;
                    case @"ShowTabs":
                        if (failedControl == null)
                        {
                            stMessage = m.Text;
                            failedControl = _displayTabsCheckBox;
                        }
                        _errorProvider.SetError(_displayTabsCheckBox, m.Text);
                        break;
                }
            }
            // True when no message named a known key, even if other messages were present.
            return failedControl == null;
        }

        /// <summary>
        /// Saves and validates, leaving the error icons as the only visible result; the message and
        /// failed control are dropped.
        /// </summary>
        private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
        {
            string stMessage;
            Control failedControl;
            SaveAndValidate(out stMessage, out failedControl);
        }

        /// <summary>
        /// The page offers no standard commands, so callers should check here before calling
        /// ExecuteStandardCommand, which throws for every GUID.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        #endregion

        /// <summary>
        /// Fires both on a user click and when Reload sets Checked to a new value.
        /// </summary>
        private void _displayTabsCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            UpdateDisplayTabs();
        }

        private void _TabsToSpacesButton_Click(object sender, EventArgs e)
        {
            // One button converts in both directions: a single tab anywhere makes it convert tabs
            // to spaces; with no tab at all it converts spaces to tabs instead.
            if (_pythonScriptSynEdControl.Text.Contains('\t'))
            {
                _pythonScriptSynEdControl.TabsToSpaces();
            }
            else
            {
                _pythonScriptSynEdControl.SpacesToTabs();
            }
        }

        private void _importButton_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog ofd = new OpenFileDialog())
                {
                    ofd.Title = Strings.Title_ImportScriptFromFile;
                    ofd.Filter = Strings.FileFilter_PythonScripts;
                    ofd.FilterIndex = 0;
                    FileDialogHelper.RestoreState(ofd, FILE_DIALOG_STATE_GUID);
                    if (ofd.ShowDialog(this) == DialogResult.OK)
                    {
                        // The dialog state is stored only after OK, so a cancelled dialog leaves
                        // the saved state unchanged.
                        FileDialogHelper.StoreState(ofd, FILE_DIALOG_STATE_GUID);
                        using (FileStream fs = new FileStream(ofd.FileName, FileMode.Open, FileAccess.Read))
                        {
                            // The encoding comes from markers in the file, with ASCII as the
                            // fallback, and the same stream is then given to the reader.
                            Encoding encoding = ScriptingHelper.Engine.ParseEncodingMarkers(fs, Encoding.ASCII);
                            using (StreamReader sr = new StreamReader(fs, encoding))
                            {
                                _pythonScriptSynEdControl.Text = sr.ReadToEnd();
                            }
                        }
                        // Writes the imported script into the configuration and refreshes the
                        // error icons for it.
                        OnValidating_SaveAndValidate(this, new CancelEventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure to open, read or decode the file is reported as an error message
                // instead of being thrown.
                SystemInstances.MessageService.Error(ex.Message, "TestManagerImportPythonScript");
            }
        }

        private void _exportButton_Click(object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog sfd = new SaveFileDialog())
                {
                    sfd.Title = Strings.Title_ExportScriptToFile;
                    sfd.Filter = Strings.FileFilter_PythonScripts;
                    sfd.FilterIndex = 0;
                    FileDialogHelper.RestoreState(sfd, FILE_DIALOG_STATE_GUID);
                    if (sfd.ShowDialog(this) == DialogResult.OK)
                    {
                        FileDialogHelper.StoreState(sfd, FILE_DIALOG_STATE_GUID);

                        string fileName = sfd.FileName;
                        // The text is normalized to Unicode form C before the encoding is chosen
                        // and before it is written.
                        string script = _pythonScriptSynEdControl.Text.Normalize();

                        // A null fallback is passed so that a null result means the script
                        // declares no encoding.
                        Encoding encoding = ScriptingHelper.Engine.ParseEncodingMarkers(script, null);
                        if (encoding == null)
                        {
                            // With no declared encoding, any character above 127 selects UTF-8
                            // with a byte order mark. A script containing "ä" is therefore written
                            // as UTF-8, while a pure 7-bit script falls through to ASCII.
                            if (script.Any(c => c > 127))
                            {
                                encoding = new UTF8Encoding(true); // UTF-8
                            }
                        }

                        if (encoding == null)
                        {
                            encoding = Encoding.ASCII;
                        }

                        // The false argument overwrites an existing file instead of appending to
                        // it.
                        using (StreamWriter sw = new StreamWriter(fileName, false, encoding))
                        {
                            sw.Write(script);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                SystemInstances.MessageService.Error(ex.Message, "TestManagerExportPythonScript");
            }
        }

        private void checkButton_Click(object sender, EventArgs e)
        {
            string result;
            // Line and column start at 0 so they are assigned if CheckSyntax throws; with 0 the
            // selection step below is skipped.
            int line = 0;
            int col = 0;
            bool isWarning = false;
            try
            {
                result = ScriptingHelper.CheckSyntax(_pythonScriptSynEdControl.Text, out line, out col, out isWarning);
            }
            catch (Exception ex)
            {
                // An exception from the check is shown as an error result, because isWarning is
                // still false unless the check set it.
                result = ex.Message;
            }
            // An empty result means no problem was found; any other text is shown as a warning or
            // an error with its line and column.
            if (!result.Equals(string.Empty))
            {
                if (isWarning)
                {
#pragma warning disable S2257 // 'dynamic' should not be used
                    SystemInstances.MessageService.Warning(string.Format(Strings.SYNTAX_WARNING, line, col, result), "TestManagerCheckPythonSyntaxWarning");
#pragma warning restore S2257 // 'dynamic' should not be used
                }
                else
                {
#pragma warning disable S2257 // 'dynamic' should not be used
                    SystemInstances.MessageService.Error(string.Format(Strings.SYNTAX_ERROR, line, col, result), "TestManagerCheckPythonSyntaxError");
#pragma warning restore S2257 // 'dynamic' should not be used
                }

                if (line > 0 && col > 0)
                {
                    try
                    {
                        // Any failure while positioning, such as a position past the end of the
                        // text, is ignored, so the user sees only the message already shown.
                        _pythonScriptSynEdControl.ScrollTo(line - 1, 0, true);
                        int offset = _pythonScriptSynEdControl.Buffer.GetLineStartOffset(line - 1) + (col - 1);
                        Token token = _pythonScriptSynEdControl.GetToken(offset);
                        int tokenLength = token == null ? 1 : token.Length;
                        _pythonScriptSynEdControl.SetSelection(new RangeSelection(offset, offset + tokenLength));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                SystemInstances.MessageService.Information(Strings.SYNTAX_OK_TEXT, "TestManagerCheckPythonSyntaxNoError");
            }
        }

        #region private
        /// <summary>
        /// The Contains check stops the extension from being added twice when the box is already
        /// checked; unchecking removes it directly.
        /// </summary>
        private void UpdateDisplayTabs()
        {
            if (_displayTabsCheckBox.Checked)
            {
                if (!_pythonScriptSynEdControl.TextArea.Extensions.Contains(_tabExtension))
                {
                    _pythonScriptSynEdControl.TextArea.AddExtension(_tabExtension);
                }
            }
            else
            {
                _pythonScriptSynEdControl.TextArea.RemoveExtension(_tabExtension);
            }
        }
        #endregion
    }
}
