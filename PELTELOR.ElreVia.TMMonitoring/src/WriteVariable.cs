// Missing code of part 265 (the older monitoring test driver; not shipped with it), written for this build with only
// the members its callers use.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMMonitoring
{
    /// <summary>Configuration page of the WriteVariable step: the variable and the value written to it.</summary>
    public class WriteVariable : UserControl, ITestCaseConfiguratorPage
    {
        ITestAction _action;
        readonly TextBox _variableTextBox = new TextBox { Name = "_variableTextBox", Left = 62, Top = 12, Width = 382, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };
        readonly TextBox _valueTextBox = new TextBox { Name = "_valueTextBox", Left = 62, Top = 38, Width = 382, Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

        public WriteVariable(ITestAction action)
        {
            Controls.Add(new Label { Text = "Variable", Left = 15, Top = 15, AutoSize = true });
            Controls.Add(_variableTextBox);
            Controls.Add(new Label { Text = "Value", Left = 15, Top = 41, AutoSize = true });
            Controls.Add(_valueTextBox);
            MinimumSize = Size = new System.Drawing.Size(457, 70);
            _action = action;
            Reload();
        }

        public string PageName
        {
            get { return "Write Variable"; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            WriteVariableModel model = new WriteVariableModel();
            model.Load(TDMonitoringHelper.CreateDataWrapper(_action), null);
            _variableTextBox.Text = model.Variable;
            _valueTextBox.Text = model.Value;
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            stMessage = "";
            failedControl = null;
            try
            {
                WriteVariableModel model = new WriteVariableModel();
                model.Variable = _variableTextBox.Text.Trim();
                model.Value = _valueTextBox.Text.Trim();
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
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new NotSupportedException();
        }
    }
}
