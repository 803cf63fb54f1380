/*
 * Edits an automation platform test case through a WinForms page: a title, a newline-separated
 * list of assembly entries, and category filter settings. The data constructor copies the test
 * case into the controls via Reload, and SaveAndValidate copies the controls back, replacing the
 * assembly and category lists. Entries reach the assembly box in three ways, all through
 * AddAssemblyText: absolute paths from a file dialog, the same dialog with paths rewritten
 * relative to the repository root's parent, and a plugin combo box. OnLoad fills the plugin list
 * and sets the enabled states, so these depend on the control being loaded. Reload and
 * SaveAndValidate read _data, so they need an instance built with the data constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.TestDrvAutomationPlatform.Properties;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvAutomationPlatform
{
    /// <summary>
    /// Configurator page for test cases that refer to the automation platform script system.
    /// </summary>
    public class AutomationPlatformTestConfigPage : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Key under which FileDialogHelper restores and stores the open-file dialog state, shared
        /// by both add-file buttons through GetFileNames.
        /// </summary>
        private static readonly Guid DIALOG_STATE_GUID = new Guid("{9754b835-f75d-467f-94e6-3cd0b5ed296f}");
        /// <summary>
        /// Set only by the data constructor; the parameterless constructor leaves it null.
        /// </summary>
        private readonly ITestScriptAutomationPlatformTest _data;

        private IContainer components;
        private TextBox _titleTextBox;
        private Label _labelTitle;
        private Label _librariesLabel;
        private CheckBox _filterCategoriesCheckBox;
        private CheckBox _includeEmptyCategoryCheckBox;
        private ToolTip toolTip1;
        private TextBox _categoriesTextBox;
        private Button _addFileButton;
        private ComboBox _addPluginComboBox;
        private TextBox _assemblyListTextBox;
        private Button _addRelButton;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;

        /// <summary>
        /// Creates a new instance
        /// </summary>
        public AutomationPlatformTestConfigPage()
        {
            InitializeComponent();
            ComboBoxHelper.SetDropdownWithAutoAdjustment(_addPluginComboBox, true);
        }

        /// <summary>
        /// Creates a new instance with the specified test case data
        /// </summary>
        /// <param name="data">The data of the test case. Must not be <c>null</c></param>
        public AutomationPlatformTestConfigPage(ITestScriptAutomationPlatformTest data)
            : this()
        {
            this._data = data;

            // The controls are filled here, before OnLoad runs.
            Reload();
        }

        /// <summary><see cref="UserControl.OnLoad"/></summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Plugins are appended after the single resource string item that InitializeComponent
            // adds, so index 0 stays that string.
            FillComboBoxes();
            // This raises SelectedIndexChanged, but the string item is not a PluginListItem, so
            // nothing is appended.
            _addPluginComboBox.SelectedIndex = 0;
            // Reload raises CheckedChanged only when the value changes, so the enabled states are
            // synchronised explicitly here.
            CheckState();

            var parentName = Path.GetDirectoryName(Common.RepoRoot);
            // AddRelButtonClick asserts that this parent path exists, so the button is enabled
            // only when the directory is present.
            _addRelButton.Enabled = parentName != null && Directory.Exists(parentName);
        }

        /// <summary>
        /// Auto fills comboboxes with available entries
        /// </summary>
        private void FillComboBoxes()
        {
            var availablePlugins = PluginListItem.GetAvailablePlugins().ToList();
            // Uses the default ordering of PluginListItem.
            availablePlugins.Sort();
            foreach (var availablePlugin in availablePlugins)
            {
                _addPluginComboBox.Items.Add(availablePlugin);
            }
        }

        private void FilterCategoriesCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            CheckState();
        }

        /// <summary>
        /// Enables or disables controls
        /// </summary>
        private void CheckState()
        {
            // Only editability changes here; SaveAndValidate still saves both values while
            // filtering is off.
            _includeEmptyCategoryCheckBox.Enabled = _filterCategoriesCheckBox.Checked;
            _categoriesTextBox.Enabled = _filterCategoriesCheckBox.Checked;
        }

        private void AddRelButtonClick(object sender, EventArgs e)
        {
            var parentName = Path.GetDirectoryName(Common.RepoRoot);
            Trace.Assert(parentName != null);
            var fileNames = GetFileNames();
            if (fileNames != null)
            {
                var notInParentDir = new List<string>();
                foreach (var fileName in fileNames)
                {
                    // A case-insensitive prefix counts only at a directory boundary. With parent
                    // C:\work, C:\work\lib\a.dll matches but C:\workshop\a.dll does not. If the
                    // parent already ends with a separator, any prefix match is accepted.
                    if (fileName.StartsWith(parentName, StringComparison.OrdinalIgnoreCase)
                        && (parentName.EndsWith(Path.DirectorySeparatorChar.ToString())
                            || parentName.EndsWith(Path.AltDirectorySeparatorChar.ToString())
                            || (fileName.Length > parentName.Length
                                && (fileName[parentName.Length] == Path.DirectorySeparatorChar
                                    || fileName[parentName.Length] == Path.AltDirectorySeparatorChar))))
                    {
                        // Replaces the parent-directory prefix with the placeholder token and
                        // keeps the rest of the path after it.
                        var relPath = @"{$REPO.PARENTPATH}\" + fileName.Substring(parentName.Length);
                        AddAssemblyText(relPath);
                    }
                    else
                    {
                        // Files outside the parent are still added with their absolute path, and
                        // are collected for a single error afterwards.
                        AddAssemblyText(fileName);
                        notInParentDir.Add(fileName);
                    }
                }

                if (notInParentDir.Count > 0)
                {
                    // The resource heading becomes the first line, followed by one offending path
                    // per line.
                    notInParentDir.Insert(0, Resources.PathesAreNotRelative);
                    var error = string.Join(Environment.NewLine, notInParentDir);
                    APEnvironment.MessageService.Error(error, "PathesAreNoParent", new object[] { notInParentDir });
                }
            }
        }

        private void AddFileButtonClick(object sender, EventArgs e)
        {
            var fileNames = GetFileNames();
            if (fileNames != null)
            {
                foreach (var fileName in fileNames)
                {
                    AddAssemblyText(fileName);
                }
            }
        }

        /// <summary>
        /// Gets the file names of the selected assemblies.
        /// </summary>
        /// <returns>The selected files or <c>null</c> if no files have been picked.</returns>
        private static string[] GetFileNames()
        {
            using (var ofd = new OpenFileDialog())
            {
                ofd.Title = Resources.SelectAssembly;
                ofd.InitialDirectory = Environment.CurrentDirectory;
                ofd.RestoreDirectory = true;
                ofd.Filter = Resources.AssemblyFilesFileNameFilterPattern;
                ofd.FilterIndex = 0;
                ofd.DefaultExt = "*.dll";
                // Applied after the defaults above, so any stored state comes last.
                FileDialogHelper.RestoreState(ofd, DIALOG_STATE_GUID);
                ofd.Multiselect = true;
                ofd.CheckFileExists = true;
                ofd.CheckPathExists = true;
                if (ofd.ShowDialog() == DialogResult.OK)
                {
                    // State is saved only on OK, so cancelling keeps the previous state.
                    FileDialogHelper.StoreState(ofd, DIALOG_STATE_GUID);

                    // Multiselect is on, so this can hold several paths.
                    return ofd.FileNames;
                }

                return null;
            }
        }

        private void AddPluginComboBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            // The resource placeholder string fails this cast, so choosing it adds nothing.
            var valuePair = _addPluginComboBox.SelectedItem as PluginListItem;
            if (valuePair != null)
            {
                AddAssemblyText(valuePair.GetDocumentString());
            }

            // Resetting lets the combo box work as an action menu, so the same plugin can be
            // picked again. Assigning 0 when it is already 0 raises no further event, which stops
            // the recursion.
            _addPluginComboBox.SelectedIndex = 0;
        }

        private void AddAssemblyText(string text)
        {
            // Starts each entry on its own line even after typed text that has no trailing
            // newline. For example, "a.dll" plus b.dll gives "a.dll", newline, "b.dll", newline.
            if (_assemblyListTextBox.Text.Length > 0 && !_assemblyListTextBox.Text.EndsWith(Environment.NewLine))
            {
                _assemblyListTextBox.AppendText(Environment.NewLine);
            }

            _assemblyListTextBox.AppendText(text);
            _assemblyListTextBox.AppendText(Environment.NewLine);
        }
        /// <summary><see cref="ITestCaseConfiguratorPage.PageName"/></summary>
        public string PageName
        {
            get { return Resources.ConfigPageName; }
        }

        /// <summary><see cref="ITestCaseConfiguratorPage.Control"/></summary>
        public Control Control
        {
            get { return this; }
        }

        /// <summary><see cref="ITestCaseConfiguratorPage.Reload"/></summary>
        public void Reload()
        {
            // When the title is null, the placeholder is shown, and it is saved back as the title
            // if left unchanged.
            _titleTextBox.Text = (_data.Title) ?? "<undefined>";
            _assemblyListTextBox.ResetText();
            _assemblyListTextBox.Lines = _data.Assemblies.ToArray();
            _filterCategoriesCheckBox.Checked = _data.CategoryFilterEnabled;
            _includeEmptyCategoryCheckBox.Checked = _data.IncludeEmptyCategory;
            _categoriesTextBox.ResetText();
            _categoriesTextBox.Lines = _data.Categories.ToArray();
        }

        /// <summary><see cref="ITestCaseConfiguratorPage.SaveAndValidate"/></summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            _data.Title = _titleTextBox.Text;
            _data.Assemblies.Clear();
            // Every line is trimmed and added, and blank lines are not filtered, unlike the
            // categories below.
            foreach (var name in _assemblyListTextBox.Lines)
            {
                _data.Assemblies.Add(name.Trim());
            }

            _data.CategoryFilterEnabled = _filterCategoriesCheckBox.Checked;
            _data.IncludeEmptyCategory = _includeEmptyCategoryCheckBox.Checked;
            _data.Categories.Clear();
            foreach (var name in _categoriesTextBox.Lines)
            {
                // Blank or whitespace-only category lines are dropped.
                if (!string.IsNullOrWhiteSpace(name))
                {
                    _data.Categories.Add(name.Trim());
                }
            }

            // No input is rejected: the message is always empty, there is no failed control, and
            // the result is true.
            stMessage = "";
            failedControl = null;
            return true;
        }

        /// <summary><see cref="ITestCaseConfiguratorPage.CanExecuteStandardCommand"/></summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // No standard commands are supported, so ExecuteStandardCommand is never expected to
            // act.
            return false;
        }

        /// <summary><see cref="ITestCaseConfiguratorPage.ExecuteStandardCommand"/></summary>
        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // intentionally left blank
        }

        /// <summary><see cref="Control.Dispose(bool)"/></summary>
        protected override void Dispose(bool disposing)
        {
            // components owns toolTip1.
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout from resources, which supply texts, positions and sizes. It also adds
        /// the combo box's only initial item, a resource string that serves as its placeholder
        /// entry.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            var resources = new ComponentResourceManager(typeof(AutomationPlatformTestConfigPage));
            _titleTextBox = new TextBox();
            _labelTitle = new Label();
            _librariesLabel = new Label();
            _filterCategoriesCheckBox = new CheckBox();
            _includeEmptyCategoryCheckBox = new CheckBox();
            toolTip1 = new ToolTip(components);
            _addFileButton = new Button();
            _addPluginComboBox = new ComboBox();
            _assemblyListTextBox = new TextBox();
            _addRelButton = new Button();
            _categoriesTextBox = new TextBox();
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel2 = new TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            SuspendLayout();

            // _titleTextBox
            resources.ApplyResources(_titleTextBox, "_titleTextBox");
            _titleTextBox.Name = "_titleTextBox";
            toolTip1.SetToolTip(_titleTextBox, resources.GetString("_titleTextBox.ToolTip"));

            // _labelTitle
            resources.ApplyResources(_labelTitle, "_labelTitle");
            _labelTitle.Name = "_labelTitle";

            // _librariesLabel
            resources.ApplyResources(_librariesLabel, "_librariesLabel");
            tableLayoutPanel1.SetColumnSpan(_librariesLabel, 2);
            _librariesLabel.Name = "_librariesLabel";

            // _filterCategoriesCheckBox
            resources.ApplyResources(_filterCategoriesCheckBox, "_filterCategoriesCheckBox");
            _filterCategoriesCheckBox.Name = "_filterCategoriesCheckBox";
            toolTip1.SetToolTip(_filterCategoriesCheckBox, resources.GetString("_filterCategoriesCheckBox.ToolTip"));
            _filterCategoriesCheckBox.UseVisualStyleBackColor = true;
            _filterCategoriesCheckBox.CheckedChanged += new EventHandler(FilterCategoriesCheckBoxCheckedChanged);

            // _includeEmptyCategoryCheckBox
            resources.ApplyResources(_includeEmptyCategoryCheckBox, "_includeEmptyCategoryCheckBox");
            _includeEmptyCategoryCheckBox.Name = "_includeEmptyCategoryCheckBox";
            toolTip1.SetToolTip(_includeEmptyCategoryCheckBox, resources.GetString("_includeEmptyCategoryCheckBox.ToolTip"));
            _includeEmptyCategoryCheckBox.UseVisualStyleBackColor = true;

            // toolTip1
            toolTip1.AutoPopDelay = 50000;
            toolTip1.InitialDelay = 500;
            toolTip1.ReshowDelay = 100;

            // _addFileButton
            resources.ApplyResources(_addFileButton, "_addFileButton");
            _addFileButton.Name = "_addFileButton";
            toolTip1.SetToolTip(_addFileButton, resources.GetString("_addFileButton.ToolTip"));
            _addFileButton.UseVisualStyleBackColor = true;
            _addFileButton.Click += new EventHandler(AddFileButtonClick);

            // _addPluginComboBox
            resources.ApplyResources(_addPluginComboBox, "_addPluginComboBox");
            _addPluginComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            _addPluginComboBox.FormattingEnabled = true;
            _addPluginComboBox.Items.AddRange(new object[] { resources.GetString("_addPluginComboBox.Items") });
            _addPluginComboBox.Name = "_addPluginComboBox";
            toolTip1.SetToolTip(_addPluginComboBox, resources.GetString("_addPluginComboBox.ToolTip"));
            _addPluginComboBox.SelectedIndexChanged += new EventHandler(AddPluginComboBoxSelectedIndexChanged);

            // _assemblyListTextBox
            _assemblyListTextBox.AcceptsReturn = true;
            resources.ApplyResources(_assemblyListTextBox, "_assemblyListTextBox");
            _assemblyListTextBox.Name = "_assemblyListTextBox";
            tableLayoutPanel1.SetRowSpan(_assemblyListTextBox, 4);
            toolTip1.SetToolTip(_assemblyListTextBox, resources.GetString("_assemblyListTextBox.ToolTip"));

            // _addRelButton
            resources.ApplyResources(_addRelButton, "_addRelButton");
            _addRelButton.Name = "_addRelButton";
            toolTip1.SetToolTip(_addRelButton, resources.GetString("_addRelButton.ToolTip"));
            _addRelButton.UseVisualStyleBackColor = true;
            _addRelButton.Click += new EventHandler(AddRelButtonClick);

            // _categoriesTextBox
            tableLayoutPanel2.SetColumnSpan(_categoriesTextBox, 2);
            resources.ApplyResources(_categoriesTextBox, "_categoriesTextBox");
            _categoriesTextBox.Name = "_categoriesTextBox";

            // tableLayoutPanel1
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(tableLayoutPanel2, 0, 6);
            tableLayoutPanel1.Controls.Add(_labelTitle, 0, 0);
            tableLayoutPanel1.Controls.Add(_assemblyListTextBox, 1, 2);
            tableLayoutPanel1.Controls.Add(_addRelButton, 0, 2);
            tableLayoutPanel1.Controls.Add(_addPluginComboBox, 0, 4);
            tableLayoutPanel1.Controls.Add(_titleTextBox, 1, 0);
            tableLayoutPanel1.Controls.Add(_addFileButton, 0, 3);
            tableLayoutPanel1.Controls.Add(_librariesLabel, 0, 1);
            tableLayoutPanel1.Name = "tableLayoutPanel1";

            // tableLayoutPanel2
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel1.SetColumnSpan(tableLayoutPanel2, 2);
            tableLayoutPanel2.Controls.Add(_filterCategoriesCheckBox, 0, 0);
            tableLayoutPanel2.Controls.Add(_includeEmptyCategoryCheckBox, 1, 0);
            tableLayoutPanel2.Controls.Add(_categoriesTextBox, 0, 1);
            tableLayoutPanel2.Name = "tableLayoutPanel2";

            // AutomationPlatformTestConfigPage
            AutoScaleMode = AutoScaleMode.Inherit;
            Controls.Add(tableLayoutPanel1);
            resources.ApplyResources(this, "$this");
            MinimumSize = new Size(265, 265);
            Name = "AutomationPlatformTestConfigPage";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ResumeLayout(false);
        }
    }
}
