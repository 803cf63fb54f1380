// Missing code of part 265 (the older monitoring test driver; not shipped with it), written for this build with only
// the members its callers use.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMMonitoring.ConfigPages
{
    /// <summary>Configuration page of the ExecuteTestPou step: the test POU and the two timeouts (ms).</summary>
    public class ExecuteTestPou : UserControl, ITestCaseConfiguratorPage
    {
        ITestAction _action;
        readonly TextBox _pouNameTextBox = new TextBox { Name = "_pouNameTextBox", Left = 130, Top = 12, Width = 300 };
        readonly TextBox _timeoutTextBox = new TextBox { Name = "_timeoutTextBox", Left = 130, Top = 38, Width = 100 };
        readonly TextBox _monitoringTimeoutTextBox = new TextBox { Name = "_monitoringTimeoutTextBox", Left = 130, Top = 64, Width = 100 };

        public ExecuteTestPou(ITestAction action)
        {
            Controls.Add(new Label { Text = "Test POU", Left = 15, Top = 15, AutoSize = true });
            Controls.Add(_pouNameTextBox);
            Controls.Add(new Label { Text = "Timeout (ms)", Left = 15, Top = 41, AutoSize = true });
            Controls.Add(_timeoutTextBox);
            Controls.Add(new Label { Text = "Monitoring timeout (ms)", Left = 15, Top = 67, AutoSize = true });
            Controls.Add(_monitoringTimeoutTextBox);
            MinimumSize = Size = new System.Drawing.Size(457, 100);
            _action = action;
            Reload();
        }

        public string PageName
        {
            get { return "Execute Test POU"; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            ExecuteTestPouModel model = new ExecuteTestPouModel();
            model.Load(TDMonitoringHelper.CreateDataWrapper(_action));
            _pouNameTextBox.Text = model.PouName;
            _timeoutTextBox.Text = model.Timeout;
            _monitoringTimeoutTextBox.Text = model.MonitoringTimeout;
        }

        /// <summary>The POU name must not be empty and both timeouts must be whole numbers.</summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = "";
            failedControl = null;
            int n;
            if (_pouNameTextBox.Text.Trim().Length == 0)
            {
                stMessage = "No test POU given for execution";
                failedControl = _pouNameTextBox;
                return false;
            }
            foreach (TextBox box in new[] { _timeoutTextBox, _monitoringTimeoutTextBox })
            {
                if (!int.TryParse(box.Text.Trim(), out n))
                {
                    stMessage = "Value for the timeout is not an int";
                    failedControl = box;
                    return false;
                }
            }
            ExecuteTestPouModel model = new ExecuteTestPouModel();
            model.PouName = _pouNameTextBox.Text.Trim();
            model.Timeout = _timeoutTextBox.Text.Trim();
            model.MonitoringTimeout = _monitoringTimeoutTextBox.Text.Trim();
            model.Save(TDMonitoringHelper.CreateDataWrapper(_action));
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new NotSupportedException();
        }
    }
}
