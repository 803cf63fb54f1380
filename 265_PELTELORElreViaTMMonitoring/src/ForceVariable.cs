/*
 * Edits one test action's force-variable step: a variable name, a value and one of three modes.
 * Reload loads a ForceVariableModel from a data wrapper built around the stored action and copies
 * its fields into the text boxes and radio buttons. SaveAndValidate goes the other way, building a
 * fresh model from the controls and saving it through a new wrapper. The radio handlers enable the
 * value box only in force mode. Only the constructor that takes an action sets _action before
 * Reload runs.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.ObjectsWin;

namespace PELTELOR.ElreVia.TMMonitoring
{
    public partial class ForceVariable : UserControl, ITestCaseConfiguratorPage
    {
        ITestAction _action;
        string _stName = "Force Variable";

        public ForceVariable()
        {
            InitializeComponent();
        }

        public ForceVariable(ITestAction action)
            : this()
        {
            _action = action;
            this.Reload();
        }

        #region ITestCaseConfiguratorPage Members

        public string PageName
        {
            get
            {
                return _stName;
            }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            ForceVariableModel model = new ForceVariableModel();
            model.Load(TDMonitoringHelper.CreateDataWrapper(_action), null);

            _variableTextBox.Text = model.Variable;
            _valueTextBox.Text = model.Value;

            // All three buttons are cleared first so no check from an earlier load survives; the
            // switch then checks exactly one.
            _forceRadioButton.Checked = false;
            _unforceAndRestoreRadioButton.Checked = false;
            _unforceRadioButton.Checked = false;

            switch (model.ForceMode)
            {
                case "force":
                    _forceRadioButton.Checked = true;
                    break;
                case "unforce":
                    _unforceRadioButton.Checked = true;
                    break;
                case "unforceandrestore":
                    _unforceAndRestoreRadioButton.Checked = true;
                    break;
                // Any mode not matched above, including "none" written by SaveAndValidate, shows
                // as force, so the page always has one mode selected.
                default:
                    _forceRadioButton.Checked = true;
                    break;
            }
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = "";
            failedControl = null;

            try
            {
                ForceVariableModel model = new ForceVariableModel();
                // Surrounding spaces are dropped before saving, so " X " is stored as "X".
                model.Variable = _variableTextBox.Text.Trim();
                // The value is saved even when the box is disabled for an unforce mode, keeping
                // whatever text it holds.
                model.Value = _valueTextBox.Text.Trim();

                if (_forceRadioButton.Checked)
                {
                    model.ForceMode = "force";
                }
                else if (_unforceRadioButton.Checked)
                {
                    model.ForceMode = "unforce";
                }
                else if (_unforceAndRestoreRadioButton.Checked)
                {
                    model.ForceMode = "unforceandrestore";
                }
                else
                {
                    model.ForceMode = "none";
                }
                model.Save(TDMonitoringHelper.CreateDataWrapper(_action));
                return true;
            }
            catch (Exception exc)
            {
                stMessage = exc.Message;
                failedControl = this;
                return false;
            }
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            // Every command is refused, so a caller that checks here first never reaches
            // ExecuteStandardCommand.
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region event members

        /// <summary>
        /// Each handler acts only when its own button becomes checked; the button losing its check
        /// does nothing, so the newly chosen mode alone decides whether the value box is enabled.
        /// </summary>
        private void _forceRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_forceRadioButton.Checked == true)
            {
                _valueTextBox.Enabled = true;
            }
        }

        private void _unforceRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_unforceRadioButton.Checked == true)
            {
                _valueTextBox.Enabled = false;
            }
        }

        private void _unforceAndRestoreRadioButton_CheckedChanged(object sender, EventArgs e)
        {
            if (_unforceAndRestoreRadioButton.Checked == true)
            {
                _valueTextBox.Enabled = false;
            }
        }
        #endregion
    }
}
