/*
 * Provides a configuration page where a test action edits one task: it names the task and can
 * change its priority, its interval, its watchdog settings, and a POU to add or remove. The
 * designer binds every input to an EditTasksModel through a binding source. Reload fills that
 * model from the action and points the binding source at it, so it must run before the page is
 * edited. The "Current Selection" buttons set model properties from the selected object, the
 * checkboxes switch dependent inputs on and off, and SaveAndValidate writes the model back only
 * when the inputs pass its checks.
 */
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public partial class EditTask : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Left null when the parameterless constructor is used; both Reload and SaveAndValidate
        /// pass it to CreateDataWrapper.
        /// </summary>
        private readonly ITestAction _action;
        /// <summary>
        /// A single model instance serves the control for its whole life and is reloaded in place
        /// on each Reload.
        /// </summary>
        private readonly EditTasksModel _model = new EditTasksModel();

        public EditTask()
        {
            InitializeComponent();
        }

        public EditTask(ITestAction action)
            : this()
        {
            _action = action;
        }

        #region ITestCaseConfigurationPage Members

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get{return this;}
        }

        /// <summary>
        /// BeginInit and EndInit bracket the data source change so the binding source binds once,
        /// after the model is loaded, rather than part way through.
        /// </summary>
        public void Reload()
        {
            ((System.ComponentModel.ISupportInitialize)(this._editTaskBindingSource)).BeginInit();
           
            _model.Load(TMBaseHelper.CreateDataWrapper(_action), null);
            _editTaskBindingSource.DataSource = _model;
            
            ((System.ComponentModel.ISupportInitialize)(this._editTaskBindingSource)).EndInit();
            // Runs after binding so each input's enabled state matches the checkbox values just
            // loaded.
            UpdateControlStates();
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            // Reads the text box rather than the model, so an empty task name blocks saving.
            if (_taskNameTextBox.TextLength == 0)
            {
                stMessage = "No task object selected!";
                failedControl = _taskNameTextBox;
                return false;
            }

            // At least one of the five change flags must be set; the priority checkbox gets focus
            // as the first of them.
            if (! (_model.AddPouEnabled || _model.RemovePouEnabled ||  _model.PriorityEnabled || _model.IntervalEnabled || _model.WatchdogEnabled))
            {
                stMessage = "All possible actions disabled!";
                failedControl = _priorityEnabledCheckbox;
                return false;
            }

            // Reached only when both checks pass, so a failed validation leaves the action
            // unchanged.
            _model.Save(TMBaseHelper.CreateDataWrapper(_action));

            stMessage = "";
            failedControl = null;
            return true;
        }

        #endregion

	    #region IStandardCommands Members

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException("Not supported");
        }

	    #endregion

        private void _taskUseSelected_Click(object sender, EventArgs e)
        {
            // A null stub means nothing is selected, and the model is then left unchanged with no
            // message.
            IMetaObjectStub stub = TMBaseHelper.GetSelectedObject();

            if(stub != null)
            {
                if(typeof(ITaskObject).IsAssignableFrom(stub.ObjectType))
                {
                    // Stores the dotted full name, whereas the POU buttons store only the object's
                    // Name.
                    _model.Task = APEnvironment.ObjectMgr.GetDottedFullName(stub.ProjectHandle, stub.ObjectGuid);
                }
                else
                {
                    APEnvironment.Engine.MessageService.Error("Please select a single Task object.");
                }
            }
        }

        private void _addPouUseSelected_Click(object sender, EventArgs e)
        {
            IMetaObjectStub stub = TMBaseHelper.GetSelectedObject();

            if(stub != null)
            {
                if(typeof(IPOUObject).IsAssignableFrom(stub.ObjectType))
                {
                    _model.AddPouName = stub.Name;
                }
                else
                {
                    APEnvironment.Engine.MessageService.Error("Please select a single POU object.");
                }
            }
        }

        private void _removePouUseSelected_Click(object sender, EventArgs e)
        {
            IMetaObjectStub stub = TMBaseHelper.GetSelectedObject();

            if(stub != null)
            {
                if(typeof(IPOUObject).IsAssignableFrom(stub.ObjectType))
                {
                    _model.RemovePouName = stub.Name;
                }
                else
                {
                    APEnvironment.Engine.MessageService.Error("Please select a single POU object.");
                }
            }
        }

        /// <summary>
        /// Shared by every "Change", Add and Remove checkbox and by the watchdog Enable radio
        /// button.
        /// </summary>
        private void CheckedChanged(object sender, EventArgs e)
        {
            UpdateControlStates();
        }

        private void UpdateControlStates()
        {
            _priorityTextBox.Enabled = _priorityEnabledCheckbox.Checked;

            _intervalTimeTextBox.Enabled = _intervalUnitTextBox.Enabled = _intervalEnabledCheckBox.Checked;

            _watchDogEnableRadioButton.Enabled = _watchDogDisableRadioButton.Enabled = _watchDogEnabledCheckBox.Checked;
            // The value inputs need both "Change" and Enable. For example, with Change checked and
            // Disable chosen, the radio buttons stay active while time, unit and sensitivity are
            // disabled.
            _watchDogTimeTextBox.Enabled = _watchDogUnitTextBox.Enabled = _watchDogSensitivityTextBox.Enabled = 
                _watchDogEnabledCheckBox.Checked && _watchDogEnableRadioButton.Checked;

            _addPouTextBox.Enabled = _addPouUseSelected.Enabled = _addPouEnableCheckBox.Checked;
            _removePouTextBox.Enabled = _removePouUseSelected.Enabled = _removePouEnableCheckBox.Checked;
        }
    }
}
