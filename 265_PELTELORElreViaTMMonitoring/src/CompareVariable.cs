/*
 * Provides a configuration page that edits one variable comparison of a test action: the variable,
 * a compare value, a delay in milliseconds, an operator and, for a range, an end value. The action
 * constructor makes sure the five configuration entries exist and then calls Reload, which copies
 * them into the controls; SaveAndValidate writes the controls back into the same entries. The
 * operator is stored as its symbol text but shown as a combo box index, so both methods translate
 * between the two in the designer's item order.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMMonitoring
{
    public partial class CompareVariable : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Set only by the action constructor; Reload and SaveAndValidate read and write the
        /// configuration through it.
        /// </summary>
        private ITestAction _action = null;
        private string _stName = "Compare variable";


        public CompareVariable()
        {
            InitializeComponent();
        }

        // constructor
        public CompareVariable(ITestAction action)
            : this()
        {
            this._action = action;

            // Each key is added only when missing, so reopening an existing action keeps its
            // stored values.
            if (!this._action.Configuration.Contains("CompareVariable"))
                this._action.Configuration.Add("CompareVariable");

            if (!this._action.Configuration.Contains("CompareValue"))
                this._action.Configuration.Add("CompareValue");

            if (!this._action.Configuration.Contains("CompareDelay"))
            {
                this._action.Configuration.Add("CompareDelay");
                // The 500 ms default applies only when the delay entry is created here; an
                // existing entry, even an empty one, is left as it is.
                this._action.Configuration["CompareDelay"].Value = "500";
            }

            if (!this._action.Configuration.Contains("CompareType"))
                this._action.Configuration.Add("CompareType");

            if (!this._action.Configuration.Contains("CompareEndRange"))
                this._action.Configuration.Add("CompareEndRange");

            // Setting the combo index inside Reload also fires the designer-wired handler, which
            // shows or hides the range controls to match the loaded type.
            Reload();
        }

        #region ITestCaseConfiguratorPage Members

        public string PageName
        {
            get { return this._stName; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            // Variable
            ITestActionConfigurationEntry entry = this._action.Configuration["CompareVariable"];
            // Values are trimmed on load, so surrounding spaces stored in the configuration do not
            // reach the boxes.
            this._variableTextBox.Text = entry.Value.Trim();

            // Value
            entry = this._action.Configuration["CompareValue"];
            this._valueTextBox.Text = entry.Value.Trim();


            // Delay
            entry = this._action.Configuration["CompareDelay"];
            this._delayTextBox.Text = entry.Value.Trim();

            // Compare type
            entry = this._action.Configuration["CompareType"];
            // The cases must follow the designer's item order (=, <, >, <>, <=, >=, Range); for
            // example a stored "<>" selects index 3.
            switch (entry.Value)
            {
                case "=":
                    this._compareComboBox.SelectedIndex = 0;
                    break;
                case "<":
                    this._compareComboBox.SelectedIndex = 1;
                    break;
                case ">":
                    this._compareComboBox.SelectedIndex = 2;
                    break;
                case "<>":
                    this._compareComboBox.SelectedIndex = 3;
                    break;
                case "<=":
                    this._compareComboBox.SelectedIndex = 4;
                    break;
                case ">=":
                    this._compareComboBox.SelectedIndex = 5;
                    break;
                case "Range":
                    this._compareComboBox.SelectedIndex = 6;
                    break;
                // Any other text, including an empty value, falls back to index 0, so the page
                // shows "=".
                default:
                    this._compareComboBox.SelectedIndex = 0;
                    break;
            }

            // End range
            if (entry.Value == "Range")
            {
                // The end range is read only for the Range type and, unlike the other fields, is
                // not trimmed.
                entry = this._action.Configuration["CompareEndRange"];
                this._endRangeTextBox.Text = entry.Value;
            }
        }

        /// <summary>
        /// Copies every control back into its configuration entry; false is returned only when the
        /// configuration throws, with the exception message and this page as the failed control.
        /// </summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = "";
            failedControl = null;

            try
            {
                // All five lookups happen before any value is written, so if a lookup throws
                // nothing has changed yet. The operator text written below must mirror the Reload
                // switch; with no selection (index -1) the stored type stays as it was, and the
                // end range is cleared for every type but Range.
                ITestActionConfigurationEntry variableEntry = this._action.Configuration["CompareVariable"];
                ITestActionConfigurationEntry valueEntry = this._action.Configuration["CompareValue"];
                ITestActionConfigurationEntry delayEntry = this._action.Configuration["CompareDelay"];
                ITestActionConfigurationEntry compareTypeEntry = this._action.Configuration["CompareType"];
                ITestActionConfigurationEntry endRangeEntry = this._action.Configuration["CompareEndRange"];

                // Variable
                variableEntry.Value = this._variableTextBox.Text.Trim();

                // Value
                valueEntry.Value = this._valueTextBox.Text.Trim();

                // Delay
                delayEntry.Value = this._delayTextBox.Text.Trim();

                // Compare type
                if (this._compareComboBox.SelectedIndex == 0)
                    compareTypeEntry.Value = "=";
                else if (this._compareComboBox.SelectedIndex == 1)
                    compareTypeEntry.Value = "<";
                else if (this._compareComboBox.SelectedIndex == 2)
                    compareTypeEntry.Value = ">";
                else if (this._compareComboBox.SelectedIndex == 3)
                    compareTypeEntry.Value = "<>";
                else if (this._compareComboBox.SelectedIndex == 4)
                    compareTypeEntry.Value = "<=";
                else if (this._compareComboBox.SelectedIndex == 5)
                    compareTypeEntry.Value = ">=";
                else if (this._compareComboBox.SelectedIndex == 6)
                    compareTypeEntry.Value = "Range";

                // End range
                if (this._compareComboBox.SelectedIndex == 6)
                    endRangeEntry.Value = this._endRangeTextBox.Text.Trim();
                else
                    endRangeEntry.Value = "";

                return true;
            }
            catch (System.Exception e)
            {
                stMessage = e.Message;
                failedControl = this;
                return false;
            }
        }

        public bool CanExecuteStandardCommand(System.Guid commandGuid)
        {
            // The page offers no standard commands, so ExecuteStandardCommand below has nothing to
            // do.
            return false;
        }

        public void ExecuteStandardCommand(System.Guid commandGuid)
        {
        }

        #endregion

        /// <summary>
        /// Range is index 6. The start range label sits at the same spot as the value label, so one
        /// replaces the other while the compare value box serves as the range start; the end range
        /// box is also disabled when hidden.
        /// </summary>
        private void _compareComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (this._compareComboBox.SelectedIndex == 6)
            {
                this._endRangeTextBox.Visible = true;
                this._endRangeTextBox.Enabled = true;
                this._endRangeLabel.Visible = true;
                this._startRangeLabel.Visible = true;
                this._valueLabel.Visible = false;
            }
            else
            {
                this._endRangeTextBox.Visible = false;
                this._endRangeTextBox.Enabled = false;
                this._endRangeLabel.Visible = false;
                this._startRangeLabel.Visible = false;
                this._valueLabel.Visible = true;
            }
        }
    }
}
