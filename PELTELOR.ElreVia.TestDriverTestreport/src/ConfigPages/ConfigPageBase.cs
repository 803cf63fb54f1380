using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverTestreport.ConfigPages
{
    /// <summary>
    /// A plain configuration page (written for this build: the part's AddFile and AddEngineeringToolInformation pages
    /// were not shipped): one row per configuration entry, saved to the action and marked with the runner's
    /// validation messages, as the part's other pages do.
    /// </summary>
    public abstract class ConfigPageBase : UserControl, ITestCaseConfiguratorPage2
    {
        protected readonly ITestAction _action;
        protected readonly ITestDataAccess _dataAccess;
        readonly TableLayoutPanel _tableLayoutPanel = new TableLayoutPanel();
        readonly ErrorProvider _errorProvider = new ErrorProvider();
        readonly Dictionary<string, Control> _controlsByEntry = new Dictionary<string, Control>();

        protected ConfigPageBase(ITestAction action)
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
            _tableLayoutPanel.ColumnCount = 3;
            _tableLayoutPanel.Dock = DockStyle.Fill;
            _tableLayoutPanel.AutoSize = true;
            _errorProvider.BlinkStyle = ErrorBlinkStyle.NeverBlink;
            _errorProvider.ContainerControl = this;
            Controls.Add(_tableLayoutPanel);
        }

        /// <summary>Adds a row: the entry's description, its control, and an optional button.</summary>
        protected T AddRow<T>(string stEntry, string stLabel, T control, Control button = null) where T : Control
        {
            int nRow = _tableLayoutPanel.RowCount++;
            _tableLayoutPanel.Controls.Add(new Label { Text = stLabel, AutoSize = true, Anchor = AnchorStyles.Left }, 0, nRow);
            control.Anchor = AnchorStyles.Left | AnchorStyles.Right;
            control.Validating += (sender, e) => { string stMessage; Control failedControl; SaveAndValidate(out stMessage, out failedControl); };
            _tableLayoutPanel.Controls.Add(control, 1, nRow);
            if (button != null)
                _tableLayoutPanel.Controls.Add(button, 2, nRow);
            _controlsByEntry[stEntry] = control;
            return control;
        }

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public bool CanSave
        {
            get { return true; }
        }

        protected abstract void Load(ITestDataAccess dataAccess);

        public abstract void Save();

        public void Reload()
        {
            Load(_dataAccess);
            // A new action has no stored entries yet: store the defaults before the first validation.
            if (_action.Configuration.Count == 0)
                Save();
            string stMessage;
            Control failedControl;
            Validate(out stMessage, out failedControl);
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            Save();
            return Validate(out stMessage, out failedControl);
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }

        bool Validate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            foreach (Control control in _controlsByEntry.Values)
                _errorProvider.SetError(control, "");

            ICollection<IMessage> messages;
            IValidateableObject validateable = _action as IValidateableObject;
            if (validateable != null)
            {
                validateable.Validate();
                messages = validateable.ValidationMessages;
            }
            else
            {
                messages = TestRunner.Instance.ValidateConfiguration(_action);
            }
            if (messages == null)
                return true;

            foreach (IMessage message in messages)
            {
                IConfigurationMessage configMessage = message as IConfigurationMessage;
                Control control;
                if (configMessage == null || !_controlsByEntry.TryGetValue(configMessage.Name, out control))
                    continue;
                if (failedControl == null)
                {
                    stMessage = configMessage.Text;
                    failedControl = control;
                }
                _errorProvider.SetError(control, configMessage.Text);
            }
            return failedControl == null;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _errorProvider.Dispose();
            base.Dispose(disposing);
        }
    }
}
