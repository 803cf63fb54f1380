// Missing code of part 256 (not shipped with it): the settings page of the ClearMessages step, written for this build
// like the part's other pages (one entry in a text box, checked by the step's own validation).
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
    /// <summary>Settings page of the ClearMessages step: its entry CategoryClear.</summary>
    public class ClearMessagesPage : UserControl, ITestCaseConfiguratorPage2
    {
        private const string CFG_ENTRY = "CategoryClear";

        private readonly ITestAction _action;
        private readonly ITestDataAccess _dataAccess;
        private readonly TextBox _valueTextBox = new TextBox { Dock = DockStyle.Top };

        public ClearMessagesPage()
        {
            Controls.Add(_valueTextBox);
            Controls.Add(new Label { Text = "Category (empty or All: every category):", Dock = DockStyle.Top, AutoSize = true });
        }

        public ClearMessagesPage(ITestAction action)
            : this()
        {
            _action = action;
            _dataAccess = Helpers.CreateTestDataAccess(action);
            Reload();
        }

        public string PageName
        {
            get { return null; }
        }

        public Control Control
        {
            get { return this; }
        }

        public void Reload()
        {
            _valueTextBox.Text = _dataAccess.ReadString(CFG_ENTRY, string.Empty);
        }

        public bool CanSave
        {
            get { return true; }
        }

        public void Save()
        {
            _dataAccess.UpdateString(CFG_ENTRY, _valueTextBox.Text);
        }

        /// <summary>Saves the entry, then reports the first message of the step's validation.</summary>
        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            Save();
            stMessage = null;
            failedControl = null;
            ICollection<IMessage> messages = TestRunner.Instance.ValidateConfiguration(_action);
            if (messages == null)
                return true;
            foreach (IMessage message in messages)
            {
                stMessage = message.Text;
                failedControl = _valueTextBox;
                return false;
            }
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid)
        {
            return false;
        }

        public void ExecuteStandardCommand(Guid commandGuid)
        {
            throw new InvalidOperationException(Strings.Error_NotSupported);
        }
    }
}
