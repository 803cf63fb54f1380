// Written for this build: the page of WaitForMessage (not shipped with 259): the messages to wait for, how other messages are
// handled, and the timeout (0: until every expected message came).
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Controls;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public class WaitForMessage : UserControl, ITestCaseConfiguratorPage
    {
        readonly ITestAction _action;
        readonly IMessageHandlingControl _msgHandlingControl;
        readonly TextBox _timeoutTextBox = new TextBox { Dock = DockStyle.Top };
        WaitForMessageModel _dataModel;

        public WaitForMessage(ITestAction action)
        {
            _action = action;
            _msgHandlingControl = APEnvironment.CreateMessageHandlingControl();
            _msgHandlingControl.Control.Dock = DockStyle.Fill;
            Controls.Add(_msgHandlingControl.Control);
            Controls.Add(_timeoutTextBox);
            Controls.Add(new Label { Text = "Timeout (ms, 0: none):", Dock = DockStyle.Top });
        }

        public string PageName => null;

        public Control Control => this;

        public void Reload()
        {
            _dataModel = new WaitForMessageModel();
            _dataModel.Load(TMBaseHelper.CreateDataWrapper(_action));
            _timeoutTextBox.Text = _dataModel.TimeoutMs.ToString();
            _msgHandlingControl.ExpectedMessages = _dataModel.ExpectedMessages;
            _msgHandlingControl.UnknownMessageHandling = _dataModel.UnknownMessageHandling;
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            if (!int.TryParse(_timeoutTextBox.Text, out int nTimeoutMs) || nTimeoutMs < 0)
            {
                stMessage = "The timeout must be a number of milliseconds!";
                failedControl = _timeoutTextBox;
                return false;
            }
            _dataModel.TimeoutMs = nTimeoutMs;
            _dataModel.UnknownMessageHandling = _msgHandlingControl.UnknownMessageHandling;
            _dataModel.Save(TMBaseHelper.CreateDataWrapper(_action));
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
            => commandGuid == StandardCommandGuids.GUID_EDITDELETE && _msgHandlingControl.Control.ContainsFocus;

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            if (CanExecuteStandardCommand(commandGuid))
                _msgHandlingControl.ExecuteEditDelete();
        }
    }
}
