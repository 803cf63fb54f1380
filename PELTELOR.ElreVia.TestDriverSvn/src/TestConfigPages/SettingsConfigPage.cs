// Written for this build: the common form of the test driver's (part 198) configuration pages, which were not shipped.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestDriverSvn.TestConfigPages
{
    /// <summary>
    /// A page of labelled fields (check boxes, text boxes, choice lists), each bound to one configuration entry of the
    /// test action: Reload reads the stored values into the fields, Save writes them back.
    /// </summary>
    public abstract class SettingsConfigPage : ITestCaseConfiguratorPage2, ITestCaseConfiguratorPage
    {
        internal readonly ITestAction Action;
        internal readonly ITestDataAccess DataAccess;
        readonly TableLayoutPanel _panel = new TableLayoutPanel { ColumnCount = 2, AutoSize = true, Dock = DockStyle.Fill };
        readonly List<Action> _reloads = new List<Action>();
        readonly List<Action> _saves = new List<Action>();

        protected SettingsConfigPage(ITestAction action)
        {
            Action = action;
            DataAccess = Common.CreateTestDataAccess(action);
        }

        protected CheckBox AddBool(string stParameter, string stLabel, bool bDefault)
        {
            var box = new CheckBox { Text = stLabel, AutoSize = true };
            _panel.Controls.Add(box);
            _panel.SetColumnSpan(box, 2);
            _reloads.Add(() => box.Checked = DataAccess.ReadBool(stParameter, bDefault));
            _saves.Add(() => DataAccess.UpdateBool(stParameter, box.Checked));
            return box;
        }

        protected TextBox AddText(string stParameter, string stLabel)
        {
            var box = new TextBox { Width = 300 };
            AddRow(stLabel, box);
            _reloads.Add(() => box.Text = DataAccess.ReadString(stParameter, ""));
            _saves.Add(() => DataAccess.UpdateString(stParameter, box.Text ?? ""));
            return box;
        }

        /// <summary>A list of the enum's names; the name chosen is stored.</summary>
        protected ComboBox AddChoice(string stParameter, string stLabel, Type enumType)
        {
            var box = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Width = 300 };
            box.Items.AddRange(Enum.GetNames(enumType));
            AddRow(stLabel, box);
            _reloads.Add(() => box.SelectedItem = DataAccess.ReadString(stParameter, Enum.GetNames(enumType)[0]));
            _saves.Add(() => DataAccess.UpdateString(stParameter, (string)box.SelectedItem ?? ""));
            return box;
        }

        protected void AddRow(string stLabel, Control control)
        {
            _panel.Controls.Add(new Label { Text = stLabel, AutoSize = true });
            _panel.Controls.Add(control);
        }

        protected void AddReload(Action reload, Action save)
        {
            _reloads.Add(reload);
            _saves.Add(save);
        }

        public bool CanSave => true;

        public Control Control => _panel;

        public string PageName => null;

        public void Reload()
        {
            foreach (Action reload in _reloads)
                reload();
        }

        public void Save()
        {
            foreach (Action save in _saves)
                save();
        }

        public bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            Save();
            stMessage = null;
            failedControl = null;
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid) { return false; }

        public void ExecuteStandardCommand(Guid commandGuid) { }
    }
}
