/*
 * Edits four configuration entries of a check action: menu category, menu item, and the expected
 * enabled and hidden states of that command. The constructor makes sure the entries exist, fills
 * the category box from row 0 of _commandArray and the item box from the row after the chosen
 * category, then turns the stored codes "0" to "2" into combo selections. SaveAndValidate writes
 * the trimmed combo texts back and turns the enabled and hidden texts into codes again. Changing
 * the category refills the item list. Reload does nothing, so the controls keep what the
 * constructor loaded.
 */
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    /// <summary>
    /// Parameterizing dialog for a check action in the TestDrvBase driver
    /// </summary>
    public class CommandState:UserControl,ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Set only by the action constructor; the parameterless constructor leaves it null.
        /// </summary>
        private readonly ITestAction _action;

        /// <summary>
        /// Creates the CommandState class
        /// </summary>
        public CommandState()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Creates an instance of the CommandState class and receives the associated action.
        /// The configured configuration elements are displayed in the dialog.
        /// </summary>
        /// <param name="action">the configured action</param>
        public CommandState(ITestAction action) : this()
        {
            _action = action;

            // Adds any missing entry so that the lookups by name below and in SaveAndValidate have
            // an entry to read and write.
            if(!action.Configuration.Contains("MenuCategory"))
            {
                action.Configuration.Add("MenuCategory");
            }
            if (!action.Configuration.Contains("MenuItem"))
            {
                action.Configuration.Add("MenuItem");
            }
            if (!action.Configuration.Contains("CommandEnabled"))
            {
                action.Configuration.Add("CommandEnabled");
            }
            if (!action.Configuration.Contains("CommandHidden"))
            {
                action.Configuration.Add("CommandHidden");
            }
            _menuCategory.Items.Clear();
            foreach (string kat in _commandArray[0])
            {
                _menuCategory.Items.Add(kat);
            }
            ITestActionConfigurationEntry cfg = action.Configuration["MenuCategory"];
            // Matches the trimmed stored text exactly; a value not in the table, e.g. "debug", is
            // appended and shown as text, and pos stays -1.
            int pos = _menuCategory.Items.IndexOf(cfg.Value.Trim());
            if (pos == -1)
            {
                _menuCategory.Items.Add(cfg.Value.Trim());
                _menuCategory.Text = cfg.Value.Trim();
            }
            else
            {
                // InitializeComponent has already wired SelectedIndexChanged, so this fires
                // menuCategory_SelectedIndexChanged; its item list is cleared again just below and
                // rebuilt from the stored item.
                _menuCategory.SelectedIndex = pos;
            }

            _menuItem.Items.Clear();   
            // Items of category i sit in row i+1, e.g. "online" at index 1 takes row 2, which
            // starts with "loginactiveapp"; an unknown category leaves the item list empty.
            if (pos > -1)
            {
                foreach (string kit in _commandArray[pos+1])
                {
                    _menuItem.Items.Add(kit);
                }
            }
            cfg = action.Configuration["MenuItem"];
            // Same rule as for the category: a stored item not in the list is appended and shown
            // as free text.
            pos = _menuItem.Items.IndexOf(cfg.Value.Trim());
            if(pos == -1)
            {
                _menuItem.Items.Add(cfg.Value.Trim()); 
                _menuItem.Text = cfg.Value.Trim();
            }
            else
            {
                _menuItem.SelectedIndex = pos;
            }

            cfg = action.Configuration["CommandEnabled"];
            // The codes follow the order of the designer items: 0 "Not relevant", 1 "Enabled", 2
            // "Disabled"; any other value leaves the box without a selection.
            switch (cfg.Value)
            {
                case "0":
                    _enableComboBox.SelectedIndex = 0;
                    break;
                case "1":
                    _enableComboBox.SelectedIndex = 1;
                    break;
                case "2":
                    _enableComboBox.SelectedIndex = 2;
                    break;
            }
            cfg = action.Configuration["CommandHidden"];
            // Same mapping with "Visible" and "Hidden" as codes 1 and 2.
            switch (cfg.Value)
            {
                case "0":
                    _hiddenComboBox.SelectedIndex = 0;
                    break;
                case "1":
                    _hiddenComboBox.SelectedIndex = 1;
                    break;
                case "2":
                    _hiddenComboBox.SelectedIndex = 2;
                    break;
            }
        }

        /// <summary>
        /// Tab page name displayed in the configuration dialog for the action
        /// </summary>
        public string PageName
        {
            get { return null; }
        }

        /// <summary>
        /// An representation of the GUI for this action
        /// </summary>
        public Control Control 
        {
            get { return this; }
        }

        /// <summary>
        /// Updates the GUI and refreshing it from the action
        /// </summary>
        public void Reload()
        {
            // do nothing
        }

        /// <summary>
        /// Copies the contents from this GUI back to the action.
        /// If an error occurs, a user-readable message must be sent.
        /// </summary>
        /// <param name="stMessage">Returns the error output</param>
        /// <param name="failedControl">Returns the control that caused the error.</param>
        /// <returns>True if the contents were saved, false if saving failed</returns>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = "";
            failedControl = null;
            try
            {
                ITestActionConfigurationEntry cfg = _action.Configuration["MenuCategory"];
                // The text is saved as typed and trimmed, without a check against _commandArray,
                // so appended custom values round-trip unchanged.
                cfg.Value = _menuCategory.Text.Trim();
                cfg = _action.Configuration["MenuItem"];
                cfg.Value = _menuItem.Text.Trim();
                cfg = _action.Configuration["CommandEnabled"];
                // Matching on Text rather than SelectedIndex means typed text counts; any text
                // that is not one of the three designer strings saves "0", the same as "Not
                // relevant".
                switch (_enableComboBox.Text.Trim())
                {
                    case "Not relevant":
                        cfg.Value = "0";
                        break;
                    case "Enabled":
                        cfg.Value = "1";
                        break;
                    case "Disabled":
                        cfg.Value = "2";
                        break;
                    default:
                        cfg.Value = "0";
                        break;
                }
                cfg = _action.Configuration["CommandHidden"];
                switch (_hiddenComboBox.Text.Trim())
                {
                    case "Not relevant":
                        cfg.Value = "0";
                        break;
                    case "Visible":
                        cfg.Value = "1";
                        break;
                    case "Hidden":
                        cfg.Value = "2";
                        break;
                    default:
                        cfg.Value = "0";
                        break;
                }

                return true;
            }
            catch (Exception stEx)
            {
                // Any exception while writing the entries is reported with its message, and the
                // whole page is named as the failed control.
                stMessage = stEx.Message;
                failedControl = this;
                return false;
            }
        }

        /// <summary>
        /// This page offers no standard commands, so ExecuteStandardCommand is never expected to do
        /// anything.
        /// </summary>
        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            // do nothing
        }

        /// <summary>
        /// Row 0 lists the three categories; rows 1 to 3 hold the items of categories 0 to 2 in
        /// that order, so the table always has one more row than there are categories.
        /// </summary>
        readonly string[][] _commandArray = new[]{new[]{"project", "online", "frame"},
                                                  new[]{"buildactiveapp", "rebuildactiveapp", "checkall", "generatecodeactiveapp", "cleanactiveapp", "cleanall"},
                                                  new[]{"loginactiveapp", "logoutactiveapp", "createbootproject", "downloadactiveapp", "onlinechangeactiveapp", "simulate_active_app", "startactiveapp", "stopactiveapp", "resetwarmactiveapp", "resetcoldactiveapp", "resetoriginactiveapp", "writevalues"},
                                                  new[]{"options"}};

        private void menuCategory_SelectedIndexChanged(object sender, EventArgs e)
        {
            int pos = _menuCategory.SelectedIndex;
            _menuItem.Items.Clear();
            _menuItem.Text = "";
            // Guards against reading past the table: a custom category appended at index 3 gives
            // 4, which is not below the length of 4, so the item list stays empty.
            if ((pos + 1) < _commandArray.Length)
            {
                foreach(string kit in _commandArray[pos+1])
                {
                    _menuItem.Items.Add(kit);
                }
                // Selects the first item so a category change never leaves an item from the old
                // category in place.
                _menuItem.SelectedIndex = 0;
            }
        }

        private void _menuItem_SelectedIndexChanged(object sender, EventArgs e)
        {
            // do nothing
        }

        /// <summary>
        /// Clean up of resources being used
        /// </summary>
        /// <param name="disposing">True if the managed resources are to be deleted.</param>
        protected override void Dispose(bool disposing)
        {
            // components is never assigned in InitializeComponent, so only base.Dispose releases
            // the child controls here.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private IContainer components;
        private Label label1;

        private ComboBox _menuCategory;
        private ComboBox _menuItem;
        private Label label4;
        private ComboBox _enableComboBox;
        private Label _enableLabel;
        private ComboBox _hiddenComboBox;
        private Label _hiddenLabel;

        /// <summary>
        /// Required method for designer support - do not change 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this._menuCategory = new System.Windows.Forms.ComboBox();
            this._menuItem = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this._enableComboBox = new System.Windows.Forms.ComboBox();
            this._enableLabel = new System.Windows.Forms.Label();
            this._hiddenComboBox = new System.Windows.Forms.ComboBox();
            this._hiddenLabel = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(8, 48);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(60, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Menu Item:";
            // 
            // _menuCategory
            // 
            this._menuCategory.FormattingEnabled = true;
            this._menuCategory.Location = new System.Drawing.Point(113, 14);
            this._menuCategory.Name = "_menuCategory";
            this._menuCategory.Size = new System.Drawing.Size(168, 21);
            this._menuCategory.TabIndex = 7;
            this._menuCategory.SelectedIndexChanged += new System.EventHandler(this.menuCategory_SelectedIndexChanged);
            // 
            // _menuItem
            // 
            this._menuItem.Location = new System.Drawing.Point(113, 41);
            this._menuItem.Name = "_menuItem";
            this._menuItem.Size = new System.Drawing.Size(168, 21);
            this._menuItem.TabIndex = 10;
            this._menuItem.SelectedIndexChanged += new System.EventHandler(this._menuItem_SelectedIndexChanged);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(8, 17);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(82, 13);
            this.label4.TabIndex = 9;
            this.label4.Text = "Menu Category:";
            // 
            // _enableComboBox
            // 
            this._enableComboBox.Items.AddRange(new object[] {
            "Not relevant",
            "Enabled",
            "Disabled"});
            this._enableComboBox.Location = new System.Drawing.Point(113, 78);
            this._enableComboBox.Name = "_enableComboBox";
            this._enableComboBox.Size = new System.Drawing.Size(168, 21);
            this._enableComboBox.TabIndex = 12;
            // 
            // _enableLabel
            // 
            this._enableLabel.AutoSize = true;
            this._enableLabel.Location = new System.Drawing.Point(8, 81);
            this._enableLabel.Name = "_enableLabel";
            this._enableLabel.Size = new System.Drawing.Size(98, 13);
            this._enableLabel.TabIndex = 11;
            this._enableLabel.Text = "Command enabled:";
            // 
            // _hiddenComboBox
            // 
            this._hiddenComboBox.Items.AddRange(new object[] {
            "Not relevant",
            "Visible",
            "Hidden"});
            this._hiddenComboBox.Location = new System.Drawing.Point(113, 105);
            this._hiddenComboBox.Name = "_hiddenComboBox";
            this._hiddenComboBox.Size = new System.Drawing.Size(168, 21);
            this._hiddenComboBox.TabIndex = 14;
            // 
            // _hiddenLabel
            // 
            this._hiddenLabel.AutoSize = true;
            this._hiddenLabel.Location = new System.Drawing.Point(8, 108);
            this._hiddenLabel.Name = "_hiddenLabel";
            this._hiddenLabel.Size = new System.Drawing.Size(92, 13);
            this._hiddenLabel.TabIndex = 13;
            this._hiddenLabel.Text = "Command hidden:";
            // 
            // CommandState
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this._hiddenComboBox);
            this.Controls.Add(this._hiddenLabel);
            this.Controls.Add(this._enableComboBox);
            this.Controls.Add(this._enableLabel);
            this.Controls.Add(this.label4);
            this.Controls.Add(this._menuItem);
            this.Controls.Add(this._menuCategory);
            this.Controls.Add(this.label1);
            this.Name = "CommandState";
            this.Size = new System.Drawing.Size(361, 157);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    
    }
}
