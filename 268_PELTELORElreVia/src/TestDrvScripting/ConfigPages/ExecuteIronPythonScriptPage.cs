/*
 * Hosts an IronPython script editor as one page of a test action's configuration. Reload reads the
 * action's data into an IronPythonScriptTestModell and copies its script text and tab-display flag
 * into the editor and checkbox. SaveAndValidate copies them back and saves them to the action. The
 * remaining handlers check syntax and select the reported error position, show or hide tab
 * characters, convert between tabs and spaces, and import or export the script, with both file
 * dialogs sharing one saved dialog state.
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
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor.Viewers.Fields;
using PELTELOR.ElreVia.TestManager.Editor.Services;

namespace PELTELOR.ElreVia.TestDrvScripting.ConfigPages
{
    public class ExecuteIronPythonScriptPage : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Key passed to FileDialogHelper by both the import and export dialogs, so each restores
        /// the state the other last stored.
        /// </summary>
        private static readonly Guid FILE_DIALOG_STATE_GUID = new Guid("ADE7DD86-7713-469F-8F5C-7A857E2E582D");

        #region Fields

        private readonly ITestAction _action;
        /// <summary>
        /// Holds the script command and ShowTabs flag between Reload and SaveAndValidate, and is
        /// also the data source of the binding source.
        /// </summary>
        private readonly IronPythonScriptTestModell _model = new IronPythonScriptTestModell();
        /// <summary>
        /// Created once, so the same instance is added by Reload or the checkbox handler and later
        /// removed by the checkbox handler.
        /// </summary>
        private readonly TextAreaExtension _tabExtension;

        #endregion

        public ExecuteIronPythonScriptPage()
        {
            InitializeComponent();

            // Each style reuses the DEFAULT style's background, so comments, keywords and strings
            // differ from plain text only in colour.
            pythonScriptSynEdit.Properties.SyntaxStyles[(int) Style.COMMENT] = new SyntaxStyle(
                pythonScriptSynEdit.Properties, Color.Teal,
                pythonScriptSynEdit.Properties.SyntaxStyles[(int) Style.DEFAULT].BackgroundColor, FontStyle.Regular);
            pythonScriptSynEdit.Properties.SyntaxStyles[(int) Style.KEYWORD] = new SyntaxStyle(
                pythonScriptSynEdit.Properties, Color.MediumBlue,
                pythonScriptSynEdit.Properties.SyntaxStyles[(int) Style.DEFAULT].BackgroundColor, FontStyle.Regular);
            pythonScriptSynEdit.Properties.SyntaxStyles[(int) Style.STRING] = new SyntaxStyle(
                pythonScriptSynEdit.Properties, Color.Olive,
                pythonScriptSynEdit.Properties.SyntaxStyles[(int) Style.DEFAULT].BackgroundColor, FontStyle.Regular);
            pythonScriptSynEdit.Buffer.TokenMarker = new PythonTokenMarker();
            pythonScriptSynEdit.Properties.TabSize = 4;
            pythonScriptSynEdit.Properties.Font = TextEditorOptions.Font;
            pythonScriptSynEdit.Properties.FontSize = TextEditorOptions.FontSize;

            _tabExtension = new TabCharactersExtension(pythonScriptSynEdit);
        }

        /// <summary>
        /// Only this constructor sets _action; the parameterless one leaves it null while Reload
        /// and SaveAndValidate still pass it to CreateDataWrapper.
        /// </summary>
        public ExecuteIronPythonScriptPage(ITestAction action)
            : this()
        {
            _action = action;
        }

        #region ITestCaseConfiguratorPage Member

        public string PageName
        {
            get { return Strings.ExecuteIronPythonScriptPage_PageName_PythonScript; }
        }

        public Control Control
        {
            get { return this; }
        }


        /// <summary>
        /// BeginInit and EndInit bracket the DataSource change so the checkbox's ShowTabs binding
        /// is updated once, after the model is loaded.
        /// </summary>
        public void Reload()
        {
            ((ISupportInitialize) ironPythonScriptTestModellBindingSource).BeginInit();
            _model.Load(ScriptingHelper.CreateDataWrapper(_action), null);
            ironPythonScriptTestModellBindingSource.DataSource = _model;
            ((ISupportInitialize) ironPythonScriptTestModellBindingSource).EndInit();

            // The editor has no data binding, so the script text is copied by hand here and read
            // back by hand in SaveAndValidate.
            pythonScriptSynEdit.Text = _model.Command;

            showTabsCheckbox.Checked = _model.ShowTabs;

            // Setting Checked in code does not raise Click, which is what the designer wires the
            // checkbox handler to, so the extension has to be added here.
            if (_model.ShowTabs)
            {
                pythonScriptSynEdit.TextArea.AddExtension(_tabExtension);
            }
        }

        /// <summary>
        /// Performs no checks: it always returns true with an empty message and no failed control,
        /// even when the script has syntax errors.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            _model.Command = pythonScriptSynEdit.Text;
            _model.ShowTabs = showTabsCheckbox.Checked;

            _model.Save(ScriptingHelper.CreateDataWrapper(_action));

            stMessage = "";
            failedControl = null;
            return true;
        }

        /// <summary>
        /// No standard command is supported for any Guid, so ExecuteStandardCommand below just
        /// throws.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        private void checkSyntaxButton_Click(object sender, EventArgs e)
        {
            string strError;
            // Line and column start at 0, so when CheckSyntax throws before assigning them, the
            // error-selection step below is skipped.
            int errorLineNo = 0;
            int errorColumnNo = 0;
            bool bIsWarning = false;
            try
            {
                strError = ScriptingHelper.CheckSyntax(pythonScriptSynEdit.Text, out errorLineNo, out errorColumnNo,
                    out bIsWarning);
            }
            catch (Exception excp)
            {
                // The exception text becomes the message and, with bIsWarning still false, is
                // reported as a syntax error.
                strError = excp.Message;
            }

            // An empty string from CheckSyntax means the script is valid.
            if (!strError.Equals(string.Empty))
            {
                if (bIsWarning)
                {
                    APEnvironment.MessageService.Warning(
                        string.Format(Strings.SYNTAX_WARNING, errorLineNo, errorColumnNo, strError),
                        "TestManagerCheckPythonSyntaxWarning");
                }
                else
                {
                    APEnvironment.MessageService.Error(
                        string.Format(Strings.SYNTAX_ERROR, errorLineNo, errorColumnNo, strError),
                        "TestManagerCheckPythonSyntaxError");
                }
                if ((errorLineNo > 0) && (errorColumnNo > 0))
                {
                    // Any failure while positioning is ignored, because the message has already
                    // been shown.
                    try
                    {
                        pythonScriptSynEdit.ScrollTo(errorLineNo - 1, 0, true);
                        int iErrorPos = pythonScriptSynEdit.Buffer.GetLineStartOffset(errorLineNo - 1) + (errorColumnNo - 1);
                        Token errorToken = pythonScriptSynEdit.GetToken(iErrorPos);

                        int iErrorLength = (errorToken == null) ? 1 : errorToken.Length;
                        pythonScriptSynEdit.SetSelection(new RangeSelection(iErrorPos, iErrorPos + iErrorLength));
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            else
            {
                APEnvironment.MessageService.Information(Strings.SYNTAX_OK_TEXT, "TestManagerCheckPythonSyntaxNoError");
            }
        }

        private void checkSyntaxToolStripMenuItem_Click(object sender, EventArgs e)
        {
            checkSyntaxButton_Click(sender, e);
        }

        private void replaceTabsWithSpacesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pythonScriptSynEdit.TabsToSpaces();
        }

        /// <summary>
        /// Despite its name, this menu item is labelled "Replace spaces with tabs" in the designer.
        /// </summary>
        private void replaceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            pythonScriptSynEdit.SpacesToTabs();
        }

        /// <summary>
        /// Wired to Click, which a CheckBox raises after toggling Checked, so this sees the new
        /// state.
        /// </summary>
        private void showTabsCheckbox_CheckedChanged(object sender, EventArgs e)
        {
            if (showTabsCheckbox.Checked)
            {
                pythonScriptSynEdit.TextArea.AddExtension(_tabExtension);
            }
            else
            {
                pythonScriptSynEdit.TextArea.RemoveExtension(_tabExtension);
            }
        }

        private void _exportToFileButton_Click(object sender, EventArgs e)
        {
            try
            {
                using (SaveFileDialog dlg = new SaveFileDialog())
                {
                    dlg.Title = Strings.ExportScriptToAFile;
                    dlg.Filter = Strings.PythonScriptsFilterPattern;
                    dlg.FilterIndex = 0;

                    FileDialogHelper.RestoreState(dlg, FILE_DIALOG_STATE_GUID);

                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        FileDialogHelper.StoreState(dlg, FILE_DIALOG_STATE_GUID);

                        string fileName = dlg.FileName;

                        // Converts the text to Unicode normalization form C before choosing an
                        // encoding and writing it.
                        string content = pythonScriptSynEdit.Text.Normalize();
                        // An encoding declared in the script itself takes precedence over the
                        // fallback below.
                        Encoding enc = APEnvironment.ScriptEngine.ParseEncodingMarkers(content, null);
                        if (enc == null)
                        {
                            // For example, a script containing "é" (U+00E9) is written as UTF-8
                            // with a byte-order mark, while one with only ASCII characters is
                            // written as ASCII.
                            if (content.Any(c => c > '\x007f')) // BMP == 65535    LATIN 1 == 255  ASCII == 127
                                enc = new UTF8Encoding(true);
                            else
                                enc = Encoding.ASCII;
                        }
                        // The false argument overwrites any existing file instead of appending.
                        using (var writer = new StreamWriter(fileName, false, enc))
                        {
                            writer.Write(content);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ((IEngine) APEnvironment.Engine).MessageService.Error(ex.Message);
            }
        }

        private void _loadFromFileButton_Click(object sender, EventArgs e)
        {
            try
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Title = Strings.ImportScriptFromAFile;
                    dlg.Filter = Strings.PythonScriptsFilterPattern;
                    dlg.FilterIndex = 0;

                    FileDialogHelper.RestoreState(dlg, FILE_DIALOG_STATE_GUID);

                    if (dlg.ShowDialog(this) == DialogResult.OK)
                    {
                        FileDialogHelper.StoreState(dlg, FILE_DIALOG_STATE_GUID);

                        using (var stream = new FileStream(dlg.FileName, FileMode.Open, FileAccess.Read))
                        {
                            // ASCII is the default when the file declares no encoding, and the
                            // reader decodes from the same stream.
                            Encoding enc = APEnvironment.ScriptEngine.ParseEncodingMarkers(stream, Encoding.ASCII);
                            using (StreamReader reader = new StreamReader(stream, enc))
                            {
                                string strContent = reader.ReadToEnd();

                                // Only the editor is replaced; the model picks up the imported
                                // script when SaveAndValidate runs.
                                pythonScriptSynEdit.Text = strContent;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ((IEngine) APEnvironment.Engine).MessageService.Error(ex.Message);
            }
        }

        /// <summary>
        /// If the text contains any tab at all, even mixed with spaces, tabs become spaces;
        /// otherwise spaces become tabs.
        /// </summary>
        private void _tabToSpacesButton_Click(object sender, EventArgs e)
        {
            // Convert Tabs to Spaces or the other way
            string strSpacerText = pythonScriptSynEdit.Text;
            if (strSpacerText.Contains('\t'))
            {
                pythonScriptSynEdit.TabsToSpaces();
            }
            else
            {
                pythonScriptSynEdit.SpacesToTabs();
            }
        }

        /// <summary>
        /// Disposing the designer container also disposes the context menu, tooltip and binding
        /// source registered in it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #region Generated Code

        /// <summary>
        /// Designer layout: the editor fills the page above a bottom row of buttons, and the
        /// checkbox's Checked property is bound with formatting to the model's ShowTabs.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof (ExecuteIronPythonScriptPage));
            this.folderBrowserDialog1 = new FolderBrowserDialog();
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.checkSyntaxToolStripMenuItem = new ToolStripMenuItem();
            this.replaceTabsWithSpacesToolStripMenuItem = new ToolStripMenuItem();
            this.replaceToolStripMenuItem = new ToolStripMenuItem();
            this.toolTip1 = new ToolTip(this.components);
            this._tabToSpacesButton = new Button();
            this._exportToFileButton = new Button();
            this._loadFromFileButton = new Button();
            this.checkSyntaxButton = new Button();
            this.ironPythonScriptTestModellBindingSource = new BindingSource(this.components);
            this.showTabsCheckbox = new CheckBox();
            this.pythonScriptSynEdit = new SynEdControl();
            this.contextMenuStrip1.SuspendLayout();
            ((ISupportInitialize) (this.ironPythonScriptTestModellBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // folderBrowserDialog1
            // 
            this.folderBrowserDialog1.ShowNewFolderButton = false;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[]
            {
                this.checkSyntaxToolStripMenuItem, this.replaceTabsWithSpacesToolStripMenuItem,
                this.replaceToolStripMenuItem
            });
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new Size(205, 70);
            // 
            // checkSyntaxToolStripMenuItem
            // 
            this.checkSyntaxToolStripMenuItem.Name = "checkSyntaxToolStripMenuItem";
            this.checkSyntaxToolStripMenuItem.Size = new Size(204, 22);
            this.checkSyntaxToolStripMenuItem.Text = "Check Syntax";
            this.checkSyntaxToolStripMenuItem.Click += new EventHandler(this.checkSyntaxToolStripMenuItem_Click);
            // 
            // replaceTabsWithSpacesToolStripMenuItem
            // 
            this.replaceTabsWithSpacesToolStripMenuItem.Name = "replaceTabsWithSpacesToolStripMenuItem";
            this.replaceTabsWithSpacesToolStripMenuItem.Size = new Size(204, 22);
            this.replaceTabsWithSpacesToolStripMenuItem.Text = "Replace tabs with spaces";
            this.replaceTabsWithSpacesToolStripMenuItem.Click +=
                new EventHandler(this.replaceTabsWithSpacesToolStripMenuItem_Click);
            // 
            // replaceToolStripMenuItem
            // 
            this.replaceToolStripMenuItem.Name = "replaceToolStripMenuItem";
            this.replaceToolStripMenuItem.Size = new Size(204, 22);
            this.replaceToolStripMenuItem.Text = "Replace spaces with tabs";
            this.replaceToolStripMenuItem.Click += new EventHandler(this.replaceToolStripMenuItem_Click);
            // 
            // toolTip1
            // 
            this.toolTip1.AutoPopDelay = 10000;
            this.toolTip1.InitialDelay = 500;
            this.toolTip1.ReshowDelay = 100;
            // 
            // _tabToSpacesButton
            // 
            this._tabToSpacesButton.Anchor =
                ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._tabToSpacesButton.AutoSize = true;
            this._tabToSpacesButton.Location = new Point(162, 368);
            this._tabToSpacesButton.Name = "_tabToSpacesButton";
            this._tabToSpacesButton.Size = new Size(46, 23);
            this._tabToSpacesButton.TabIndex = 8;
            this._tabToSpacesButton.Text = "T<->S";
            this.toolTip1.SetToolTip(this._tabToSpacesButton, "Convert all Tabs to Spaces or the other way.");
            this._tabToSpacesButton.UseVisualStyleBackColor = true;
            this._tabToSpacesButton.Click += new EventHandler(this._tabToSpacesButton_Click);
            // 
            // _exportToFileButton
            // 
            this._exportToFileButton.Anchor =
                ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._exportToFileButton.AutoSize = true;
            this._exportToFileButton.Image = ((Image) (resources.GetObject("_exportToFileButton.Image")));
            this._exportToFileButton.Location = new Point(243, 368);
            this._exportToFileButton.Name = "_exportToFileButton";
            this._exportToFileButton.Size = new Size(23, 23);
            this._exportToFileButton.TabIndex = 10;
            this.toolTip1.SetToolTip(this._exportToFileButton, "Export the Script to a file.");
            this._exportToFileButton.UseVisualStyleBackColor = true;
            this._exportToFileButton.Click += new EventHandler(this._exportToFileButton_Click);
            // 
            // _loadFromFileButton
            // 
            this._loadFromFileButton.Anchor =
                ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._loadFromFileButton.AutoSize = true;
            this._loadFromFileButton.Image = ((Image) (resources.GetObject("_loadFromFileButton.Image")));
            this._loadFromFileButton.Location = new Point(214, 368);
            this._loadFromFileButton.Name = "_loadFromFileButton";
            this._loadFromFileButton.Size = new Size(23, 23);
            this._loadFromFileButton.TabIndex = 9;
            this.toolTip1.SetToolTip(this._loadFromFileButton, "Import the Script from a file.");
            this._loadFromFileButton.UseVisualStyleBackColor = true;
            this._loadFromFileButton.Click += new EventHandler(this._loadFromFileButton_Click);
            // 
            // checkSyntaxButton
            // 
            this.checkSyntaxButton.Anchor =
                ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.checkSyntaxButton.AutoSize = true;
            this.checkSyntaxButton.Location = new Point(272, 368);
            this.checkSyntaxButton.Name = "checkSyntaxButton";
            this.checkSyntaxButton.Size = new Size(51, 23);
            this.checkSyntaxButton.TabIndex = 11;
            this.checkSyntaxButton.Text = "Check";
            this.toolTip1.SetToolTip(this.checkSyntaxButton, "Check the script syntax.");
            this.checkSyntaxButton.UseVisualStyleBackColor = true;
            this.checkSyntaxButton.Click += new EventHandler(this.checkSyntaxButton_Click);
            // 
            // ironPythonScriptTestModellBindingSource
            // 
            this.ironPythonScriptTestModellBindingSource.DataSource = typeof (IronPythonScriptTestModell);
            // 
            // showTabsCheckbox
            // 
            this.showTabsCheckbox.Anchor =
                ((AnchorStyles) ((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.showTabsCheckbox.AutoSize = true;
            this.showTabsCheckbox.DataBindings.Add(new Binding("Checked",
                this.ironPythonScriptTestModellBindingSource, "ShowTabs", true));
            this.showTabsCheckbox.Location = new Point(9, 372);
            this.showTabsCheckbox.Name = "showTabsCheckbox";
            this.showTabsCheckbox.Size = new Size(87, 17);
            this.showTabsCheckbox.TabIndex = 7;
            this.showTabsCheckbox.Text = "Display Tabs";
            this.showTabsCheckbox.UseVisualStyleBackColor = true;
            this.showTabsCheckbox.Click += new EventHandler(this.showTabsCheckbox_CheckedChanged);
            // 
            // pythonScriptSynEdit
            // 
            this.pythonScriptSynEdit.AcceptsEnter = true;
            this.pythonScriptSynEdit.AcceptsEscape = true;
            this.pythonScriptSynEdit.AcceptsTab = true;
            this.pythonScriptSynEdit.Anchor =
                ((AnchorStyles) (((AnchorStyles.Top | AnchorStyles.Bottom)
                                  | AnchorStyles.Left)
                                 | AnchorStyles.Right));
            this.pythonScriptSynEdit.CaretPosition = 0;
            this.pythonScriptSynEdit.ContextMenuStrip = this.contextMenuStrip1;
            this.pythonScriptSynEdit.ControlReturnForNewline = false;
            this.pythonScriptSynEdit.FirstLine = 0;
            this.pythonScriptSynEdit.HorizontalOffset = 0;
            this.pythonScriptSynEdit.Location = new Point(3, 3);
            this.pythonScriptSynEdit.MultiSelect = false;
            this.pythonScriptSynEdit.Name = "pythonScriptSynEdit";
            this.pythonScriptSynEdit.Overwrite = false;
            this.pythonScriptSynEdit.PaintReadOnlyState = true;
            this.pythonScriptSynEdit.SelectedText = null;
            this.pythonScriptSynEdit.Selection = new Selection[0];
            this.pythonScriptSynEdit.ShowZoomButtons = true;
            this.pythonScriptSynEdit.SingleLine = false;
            this.pythonScriptSynEdit.SingleLineCueEvenIfFocused = true;
            this.pythonScriptSynEdit.SingleLineCueText = "";
            this.pythonScriptSynEdit.Size = new Size(320, 363);
            this.pythonScriptSynEdit.TabIndex = 6;
            this.pythonScriptSynEdit.ZoomFactor = 1F;
            // 
            // ExecuteIronPythonScriptPage
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.AutoSize = true;
            this.Controls.Add(this._tabToSpacesButton);
            this.Controls.Add(this._exportToFileButton);
            this.Controls.Add(this._loadFromFileButton);
            this.Controls.Add(this.showTabsCheckbox);
            this.Controls.Add(this.checkSyntaxButton);
            this.Controls.Add(this.pythonScriptSynEdit);
            this.Name = "ExecuteIronPythonScriptPage";
            this.Size = new Size(326, 394);
            this.toolTip1.SetToolTip(this, "Convert Tabs to Spaces");
            this.contextMenuStrip1.ResumeLayout(false);
            ((ISupportInitialize) (this.ironPythonScriptTestModellBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components;
        private FolderBrowserDialog folderBrowserDialog1;
        private ToolTip toolTip1;
        /// <summary>
        /// Its DataSource is the model type at design time, and Reload replaces it with the _model
        /// instance.
        /// </summary>
        private BindingSource ironPythonScriptTestModellBindingSource;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem checkSyntaxToolStripMenuItem;
        private ToolStripMenuItem replaceTabsWithSpacesToolStripMenuItem;
        private ToolStripMenuItem replaceToolStripMenuItem;
        private Button _tabToSpacesButton;
        private Button _exportToFileButton;
        private Button _loadFromFileButton;
        private CheckBox showTabsCheckbox;
        private Button checkSyntaxButton;
        private SynEdControl pythonScriptSynEdit;

        #endregion
    }
}
