// Missing code of part 264 (not shipped with it), written for this build with only the members its callers use.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDrvMsgStorage
{
    /// <summary>A plain page that edits the named configuration entries of a message storage action, one text box (or check box) each.</summary>
    public abstract class MsgStorageConfigPage : UserControl, ITestCaseConfiguratorPage
    {
        private readonly ITestAction _action;
        private readonly string[] _entries;
        private readonly Control[] _editors;
        private readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoSize = true };

        protected MsgStorageConfigPage(ITestAction action, string stPageName, string stCheckBoxEntry, params string[] entries)
        {
            _action = action;
            PageName = stPageName;
            _entries = entries;
            _editors = new Control[entries.Length];
            for (int i = 0; i < entries.Length; i++)
            {
                _editors[i] = entries[i] == stCheckBoxEntry ? (Control)new CheckBox() : new TextBox { Width = 300 };
                _table.Controls.Add(new Label { Text = entries[i], AutoSize = true }, 0, i);
                _table.Controls.Add(_editors[i], 1, i);
                if (!_action.Configuration.Contains(entries[i]))
                    _action.Configuration.Add(entries[i]);
            }
            Controls.Add(_table);
            Reload();
        }

        public string PageName { get; }

        public Control Control => this;

        public void Reload()
        {
            for (int i = 0; i < _entries.Length; i++)
            {
                string stValue = _action.Configuration[_entries[i]].Value ?? string.Empty;
                if (_editors[i] is CheckBox box)
                    box.Checked = stValue == "true";
                else
                    _editors[i].Text = stValue;
            }
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            for (int i = 0; i < _entries.Length; i++)
                _action.Configuration[_entries[i]].Value = _editors[i] is CheckBox box ? (box.Checked ? "true" : "false") : _editors[i].Text;
            stMessage = null;
            failedControl = null;
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid) => false;

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }
    }

    /// <summary>The page of FindMsg: category, text, severity and key filters, and whether a match is expected.</summary>
    public class MsgStorageFindMsg : MsgStorageConfigPage
    {
        public MsgStorageFindMsg(ITestAction action)
            : base(action, "Find message", MsgStorageTestRunner.CFG_CHECKFOR, MsgStorageTestRunner.CFG_CATEGORY, MsgStorageTestRunner.CFG_MSGTEXT,
                  MsgStorageTestRunner.CFG_SEVERITY, MsgStorageTestRunner.CFG_MSGKEY, MsgStorageTestRunner.CFG_CHECKFOR)
        {
        }
    }

    /// <summary>The page of Clear: the category to clear (empty or "All" for every category).</summary>
    public class MsgStorageClear : MsgStorageConfigPage
    {
        public MsgStorageClear(ITestAction action)
            : base(action, "Clear message storage", null, MsgStorageTestRunner.CFG_CATEGORYCLEAR)
        {
        }
    }
}
