/*
 * Configuration page that lets a user pick a command category and item from a fixed table, or type
 * a custom one, and set its arguments, asynchronous execution and Command Manager use, all stored
 * as named entries in an ITestAction's configuration. The action constructor makes sure the needed
 * entries exist and fills the controls from them, Reload refreshes the controls from the entries,
 * and SaveAndValidate writes them back. commandArray drives both the item list shown for each
 * category and which argument boxes are visible for the chosen item. Arguments are held either as
 * two legacy entries or as one multiline FlexibleArgumentList entry, and the presence of
 * FlexibleArgumentList decides the mode whenever the page is loaded.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public partial class ExecuteCommand : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Action whose configuration entries this page reads and writes; it is set only by the
        /// action constructor, so it stays null when the parameterless constructor alone is used,
        /// and the members that read it need the action constructor.
        /// </summary>
        readonly ITestAction _action;
        private Label label1;
        private TextBox _arg1TextBox;
        private Label _LabelArg1;
        private Label _LabelArg2;
        private TextBox _arg2TextBox;
        private ComboBox _menuCategory;
        private ComboBox _menuItem;
        private Label label4;
        private CheckBox _cbAsynchron;
        private CheckBox _executeViaCommandManagerCheckBox;
        private ToolTip toolTip1;
        /// <summary>
        /// Row 0 is a 7-by-1 table of category names; the category at combo index i uses table i +
        /// 1, whose rows are {item name, argument code}. Code "0" shows no argument box, "1" shows
        /// one, and any other value shows both. For example, "online" at index 1 uses table 2,
        /// where loginactiveapp has "1", so only Argument 1 is shown. Each item table has two
        /// columns, so Length / 2 gives its row count: 13 rows give Length 26.
        /// </summary>
        private readonly string[][,] commandArray = new[]
                                        {
                                            new[,]
                                                {
                                                    { "project" },
                                                    { "online" },
                                                    { "frame" },
                                                    { "edit" },
                                                    { "view" },
                                                    { "trace" },
                                                    { "file" }
                                                }, new[,]
                                                {
                                                    { "buildactiveapp", "0" }, 
                                                    { "rebuildactiveapp", "0" }, 
                                                    { "checkall", "0" }, 
                                                    { "generatecodeactiveapp", "0" }, 
                                                    { "cleanactiveapp", "1" }, 
                                                    { "cleanall", "1" }
                                                }, new[,]
                                                {
                                                    { "loginactiveapp", "1" }, 
                                                    { "logoutactiveapp", "0" }, 
                                                    { "createbootproject", "0" }, 
                                                    { "downloadactiveapp", "1" }, 
                                                    { "onlinechangeactiveapp", "1" }, 
                                                    { "simulate_active_app", "1" }, 
                                                    { "startactiveapp", "0" }, 
                                                    { "stopactiveapp", "0" }, 
                                                    { "resetwarmactiveapp", "0" }, 
                                                    { "resetcoldactiveapp", "0" }, 
                                                    { "resetoriginactiveapp", "0" }, 
                                                    { "resetorigindevice", "0" }, 
                                                    { "writevalues", "1" }
                                                }, new[,]
                                                {
                                                    { "options", "0" },
                                                }, new[,]
                                                {
                                                    { "undo", "0" }, 
                                                    { "redo", "0" }, 
                                                    { "cut", "0" }, 
                                                    { "copy", "0" }, 
                                                    { "paste", "0" }, 
                                                    { "delete", "0" }
                                                }, new[,]
                                                {
                                                    { "pous", "0" }, 
                                                    { "devices", "0" }
                                                }, new[,]
                                                {
                                                    { "save", "1" }, 
                                                    { "load", "1" }
                                                }, new[,]
                                                {
                                                    { "saveas", "2" }
                                                }
                                        };
        private GroupBox groupBox1;
        private RadioButton _flexibleArgListRadioButton;
        private RadioButton _legacyArgListRadioButton;
        private TextBox _flexibleArgListTextBox;


        public ExecuteCommand()
        {
            // Creates the controls and wires their event handlers, so from here on the handlers
            // run whenever the action constructor changes a selection or a check state.
            InitializeComponent();
        }

        public ExecuteCommand(ITestAction action)
            : this()
        {
            _action = action;
            // Adds any missing entries so the indexer lookups below find them. Argument1 and
            // Argument2 are added only when no FlexibleArgumentList entry exists, because that
            // entry's presence marks flexible mode.
            if (!action.Configuration.Contains("MenuCategory"))
                action.Configuration.Add("MenuCategory");
            if (!action.Configuration.Contains("MenuItem"))
                action.Configuration.Add("MenuItem");
            if (!action.Configuration.Contains("FlexibleArgumentList"))
            {
                if (!action.Configuration.Contains("Argument1"))
                    action.Configuration.Add("Argument1");
                if (!action.Configuration.Contains("Argument2"))
                    action.Configuration.Add("Argument2");
            }

            if (!action.Configuration.Contains("RunAsynchron"))
                action.Configuration.Add("RunAsynchron");
            
            // commandArray[0].Length counts every element of the 7-by-1 table, which equals its
            // row count.
            _menuCategory.Items.Clear();
            for (int index = 0; index < commandArray[0].Length; index++)
            {
                _menuCategory.Items.Add(commandArray[0][index, 0]);
            }

            ITestActionConfigurationEntry entry = action.Configuration["MenuCategory"];

            // A stored category that is not in the list, such as a custom or empty one, falls back
            // to the first category. Setting SelectedIndex raises
            // menuCategory_SelectedIndexChanged when the index changes, and that handler also
            // refills the item list.
            int i = _menuCategory.Items.IndexOf(entry.Value.Trim());
            if (i == -1)
                i = 0;
            _menuCategory.SelectedIndex = i;


            // Refills the item list for the chosen category, then selects the stored item or the
            // first one. Changing the selection runs _menuItem_SelectedIndexChanged, which shows
            // or hides the argument boxes by the item's argument code.
            _menuItem.Items.Clear();
            for (int index = 0; index < commandArray[i + 1].Length / 2; index++)
            {
                _menuItem.Items.Add(commandArray[i + 1][index, 0]);
            }

            entry = action.Configuration["MenuItem"];
            i = _menuItem.Items.IndexOf(entry.Value.Trim());
            if (i == -1)
                i = 0;
            _menuItem.SelectedIndex = i;

            // Checking a radio button raises _flexibleArgListRadioButton_CheckedChanged before the
            // text boxes are filled here. At that point both argument sources are still empty, so
            // nothing is transferred between them.
            if (action.Configuration.Contains("FlexibleArgumentList"))
            {
                _flexibleArgListRadioButton.Checked = true;
                _flexibleArgListTextBox.Text = _action.Configuration["FlexibleArgumentList"].Value;
            }
            else
            {
                _legacyArgListRadioButton.Checked = true;
                entry = action.Configuration["Argument1"];
                _arg1TextBox.Text = entry.Value.Trim();

                entry = action.Configuration["Argument2"];
                _arg2TextBox.Text = entry.Value.Trim();
            }

            entry = action.Configuration["RunAsynchron"];
            // Only the exact string "1" counts as asynchronous; SaveAndValidate writes "1" or "0".
            _cbAsynchron.Checked = "1".Equals(entry.Value);

            // UseCommandManager is optional: an absent entry means unchecked, and its value is
            // matched against "True" without regard to case.
            _executeViaCommandManagerCheckBox.Checked = _action.Configuration.Contains("UseCommandManager")
                                                        && StringComparer.OrdinalIgnoreCase.Equals(_action.Configuration["UseCommandManager"].Value, "True");
        }

        #region Interface ITestCaseConfiguratorPage

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        /// <summary>
        /// Refreshes the controls from the stored entries. Unlike the constructor, it assigns the
        /// combo boxes' Text rather than SelectedIndex, so a custom category or item typed earlier
        /// reappears as text, and the values are not trimmed.
        /// </summary>
        public void Reload()
        {
            _menuCategory.Text = _action.Configuration["MenuCategory"].Value;
            _menuItem.Text = _action.Configuration["MenuItem"].Value;
            _cbAsynchron.Checked = _action.Configuration["RunAsynchron"].Value == "1";
            _executeViaCommandManagerCheckBox.Checked = _action.Configuration.Contains("UseCommandManager")
                                                        && StringComparer.OrdinalIgnoreCase.Equals(_action.Configuration["UseCommandManager"].Value, "True");
            if (_action.Configuration.Contains("FlexibleArgumentList"))
            {
                _flexibleArgListRadioButton.Checked = true;
                _flexibleArgListTextBox.Text = _action.Configuration["FlexibleArgumentList"].Value;
            }
            else
            {
                _legacyArgListRadioButton.Checked = true;
                _arg1TextBox.Text = _action.Configuration["Argument1"].Value;
                _arg2TextBox.Text = _action.Configuration["Argument2"].Value;
            }
            // Runs last so that a category or item not found in the lists shows both argument
            // boxes, overriding any hiding done by the selection handlers.
            _checkCustomCategoryOrItem();
        }

        /// <summary>
        /// Copies the control values into the configuration and returns true. The values themselves
        /// are not checked, so false comes only from an exception, whose message is returned with
        /// this page as the failed control.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = "";
            failedControl = null;
            try
            {
                ITestActionConfigurationEntry entry = _action.Configuration["MenuCategory"];
                entry.Value = _menuCategory.Text.Trim();
                entry = _action.Configuration["MenuItem"];
                entry.Value = _menuItem.Text.Trim();

                if (_flexibleArgListRadioButton.Checked) // save by using Flexible Argument List properties
                {
                    // Only one argument form is kept. Legacy entries are removed here and
                    // FlexibleArgumentList is removed in the other branch, so the constructor and
                    // Reload can decide the mode from FlexibleArgumentList's presence alone.
                    if (_action.Configuration.Contains("Argument1"))
                        _action.Configuration.Remove("Argument1");
                    if (_action.Configuration.Contains("Argument2"))
                        _action.Configuration.Remove("Argument2");
                    if (!_action.Configuration.Contains("FlexibleArgumentList"))
                        _action.Configuration.Add("FlexibleArgumentList");

                    entry = _action.Configuration["FlexibleArgumentList"];
                    // The flexible text is stored exactly as typed, without trimming, while the
                    // legacy values below are trimmed.
                    entry.Value = _flexibleArgListTextBox.Text;
                }
                else // save by using legacy properties
                {
                    if (!_action.Configuration.Contains("Argument1"))
                        _action.Configuration.Add("Argument1");
                    entry = _action.Configuration["Argument1"];
                    entry.Value = _arg1TextBox.Text.Trim();
                    if (!_action.Configuration.Contains("Argument2"))
                        _action.Configuration.Add("Argument2");
                    entry = _action.Configuration["Argument2"];
                    entry.Value = _arg2TextBox.Text.Trim();

                    if (_action.Configuration.Contains("FlexibleArgumentList"))
                        _action.Configuration.Remove("FlexibleArgumentList");
                }

                entry = _action.Configuration["RunAsynchron"];
                if (_cbAsynchron.Checked)
                    entry.Value = "1";
                else
                    entry.Value = "0";

                // UseCommandManager exists only while the box is checked, and its value is written
                // as "True"; unchecking removes the entry rather than storing a false value.
                if (_executeViaCommandManagerCheckBox.Checked)
                {
                    if (!_action.Configuration.Contains("UseCommandManager"))
                        _action.Configuration.Add("UseCommandManager");
                    entry = _action.Configuration["UseCommandManager"];
                    entry.Value = "True";
                }
                else
                {
                    if (_action.Configuration.Contains("UseCommandManager"))
                        _action.Configuration.Remove("UseCommandManager");
                }

                return true;
            }
            catch (Exception exc)
            {
                stMessage = exc.Message;
                failedControl = this;
                return false;
            }
        }

        /// <summary>
        /// Reports that no standard command is handled; ExecuteStandardCommand correspondingly does
        /// nothing.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }

        #endregion
        
        /// <summary>
        /// Shows the items of the table that follows the chosen category in commandArray, then
        /// selects the first one, which raises _menuItem_SelectedIndexChanged to set the argument
        /// boxes for that item. Example: selecting "edit" at index 3 loads table 4, undo through
        /// delete.
        /// </summary>
        private void menuCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            int i = _menuCategory.SelectedIndex;
            _menuItem.Items.Clear();
            for (int index = 0; index < commandArray[i + 1].Length / 2; index++)
            {
                _menuItem.Items.Add(commandArray[i + 1][index, 0]);
            }
            _menuItem.SelectedIndex = 0;
        }

        /// <summary>
        /// Reads the chosen item's argument code and shows as many argument boxes as it needs.
        /// Hidden boxes are cleared, so an item that takes no argument saves empty ones. When
        /// either combo box has no selection (index -1), the lookup throws, and the catch shows
        /// both boxes.
        /// </summary>
        private void _menuItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                switch (commandArray[_menuCategory.SelectedIndex + 1][_menuItem.SelectedIndex, 1])
                {
                    // Example: "undo" has code "0", so both boxes are hidden and emptied.
                    case "0":
                        _arg1TextBox.Hide();
                        _arg2TextBox.Hide();

                        _arg1TextBox.Text = "";
                        _arg2TextBox.Text = "";

                        _LabelArg1.Hide();
                        _LabelArg2.Hide();
                        break;

                    // Example: "save" has code "1", so the first box is shown and the second is
                    // hidden and emptied.
                    case "1":
                        _arg1TextBox.Show();
                        _arg2TextBox.Hide();

                        _arg2TextBox.Text = "";

                        _LabelArg1.Show();
                        _LabelArg2.Hide();
                        break;

                    // Code "2", as for "saveas", and any other value show both boxes.
                    default:
                        _arg1TextBox.Show();
                        _arg2TextBox.Show();

                        _LabelArg1.Show();
                        _LabelArg2.Show();
                        break;
                }
            }
            catch
            {
                _arg1TextBox.Show();
                _arg2TextBox.Show();

                _LabelArg1.Show();
                _LabelArg2.Show();
            }
        }

        /// <summary>
        /// A category or item text not found among the list items has no table entry and so no
        /// known argument count, so both argument boxes are shown. Otherwise visibility is left as
        /// the selection handler set it.
        /// </summary>
        private void _checkCustomCategoryOrItem()
        {
            if (!_menuCategory.Items.Contains(_menuCategory.Text) ||
                !_menuItem.Items.Contains(_menuItem.Text))
            {
                _arg1TextBox.Show();
                _arg2TextBox.Show();

                _LabelArg1.Show();
                _LabelArg2.Show();
            }
        }

        /// <summary>
        /// Both combo boxes repeat the check on leaving, since typed text may no longer match a
        /// list item.
        /// </summary>
        private void _menuCategory_Leave(object sender, EventArgs e)
        {
            _checkCustomCategoryOrItem();
        }

        private void _menuItem_Leave(object sender, EventArgs e)
        {
            _checkCustomCategoryOrItem();
        }

        /// <summary>
        /// Shared by both radio buttons. Enables only the controls of the checked mode, then copies
        /// arguments into the newly enabled form when that form is empty, so switching modes keeps
        /// what was typed.
        /// </summary>
        private void _flexibleArgListRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            _flexibleArgListTextBox.Enabled = _flexibleArgListRadioButton.Checked;
            _LabelArg1.Enabled =_LabelArg2.Enabled = _arg2TextBox.Enabled = _arg1TextBox.Enabled = _legacyArgListRadioButton.Checked;

            // In flexible mode with a blank list, arg1 is copied as the first line, and arg2
            // becomes a second line only when arg1 is non-empty. For example, "a" and "b" become
            // "a", a newline, then "b".
            if (_flexibleArgListTextBox.Enabled && string.IsNullOrWhiteSpace(_flexibleArgListTextBox.Text))
            {
                // if there are legacy mode arguments, transfer them to the new Flex Arg List box
                if (!string.IsNullOrEmpty(_arg1TextBox.Text))
                {
                    _flexibleArgListTextBox.Text = _arg1TextBox.Text;
                    if (!string.IsNullOrEmpty(_arg2TextBox.Text))
                    {
                        _flexibleArgListTextBox.AppendText(Environment.NewLine);
                        _flexibleArgListTextBox.AppendText(_arg2TextBox.Text);
                    }
                }
            }
            else if (string.IsNullOrEmpty(_arg1TextBox.Text) && string.IsNullOrEmpty(_arg2TextBox.Text))
            {
                // if there are greater than 2 lines, don't transfer arguments to legacy boxes
                var lines = _flexibleArgListTextBox.Lines;
                // Reached when the flexible box is disabled or already has text, and only while
                // both legacy boxes are empty. A trailing newline leaves an empty third line,
                // which this check still accepts. The Length check keeps lines[0] from being read
                // when there are no lines.
                if (lines.Length != 0 && (lines.Length <= 2 || (lines.Length == 3 && lines[2] == "")))
                {
                    _arg1TextBox.Text = lines[0];
                    if (lines.Length == 2)
                        _arg2TextBox.Text = lines[1];
                }
            }
        }
    }
}
