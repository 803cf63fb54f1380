// Written for this build: the plain form of the base driver's configuration pages that were not shipped with 259: one
// labelled field per configuration entry the runner reads for the verb, read from and written back to the action.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TMBase.ConfigPages
{
    public abstract class EntriesPage : UserControl, ITestCaseConfiguratorPage
    {
        /// <summary>How an entry is shown and stored.</summary>
        protected enum EntryKind
        {
            /// <summary>A line of text.</summary>
            Text,
            /// <summary>Several lines of text (code, declarations, a message).</summary>
            MultiLine,
            /// <summary>A check box, stored as a boolean.</summary>
            Flag,
            /// <summary>One of a list of values (or typed text).</summary>
            Choice
        }

        protected readonly ITestAction _action;
        readonly TableLayoutPanel _table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, AutoScroll = true };
        readonly List<Tuple<string, EntryKind, Control, string>> _entries = new List<Tuple<string, EntryKind, Control, string>>();

        protected EntriesPage(ITestAction action)
        {
            _action = action;
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            _table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            Controls.Add(_table);
        }

        /// <summary>Adds the field of the configuration entry <paramref name="stKey"/>; the default is what a missing entry shows.</summary>
        protected Control AddEntry(string stKey, string stLabel, EntryKind kind, string stDefault = "", params string[] choices)
        {
            Control control;
            switch (kind)
            {
                case EntryKind.Flag:
                    control = new CheckBox { Text = stLabel, AutoSize = true };
                    break;
                case EntryKind.Choice:
                    var combo = new ComboBox { Dock = DockStyle.Fill };
                    combo.Items.AddRange(choices);
                    control = combo;
                    break;
                case EntryKind.MultiLine:
                    control = new TextBox { Multiline = true, ScrollBars = ScrollBars.Both, AcceptsReturn = true, AcceptsTab = true, Dock = DockStyle.Fill, Height = 160 };
                    break;
                default:
                    control = new TextBox { Dock = DockStyle.Fill };
                    break;
            }
            int nRow = _table.RowCount++;
            _table.RowStyles.Add(new RowStyle(kind == EntryKind.MultiLine ? SizeType.Percent : SizeType.AutoSize, 100));
            if (kind == EntryKind.Flag)
            {
                _table.Controls.Add(control, 0, nRow);
                _table.SetColumnSpan(control, 2);
            }
            else
            {
                _table.Controls.Add(new Label { Text = stLabel, AutoSize = true, Anchor = AnchorStyles.Left }, 0, nRow);
                _table.Controls.Add(control, 1, nRow);
            }
            _entries.Add(Tuple.Create(stKey, kind, control, stDefault));
            return control;
        }

        /// <summary>The text the field of the entry shows.</summary>
        protected string ValueOf(string stKey)
        {
            var entry = _entries.Find(e => e.Item1 == stKey);
            return entry.Item2 == EntryKind.Flag ? ((CheckBox)entry.Item3).Checked.ToString() : entry.Item3.Text;
        }

        /// <summary>The field of the entry.</summary>
        protected Control FieldOf(string stKey) => _entries.Find(e => e.Item1 == stKey).Item3;

        public virtual string PageName => null;

        public Control Control => this;

        public virtual void Reload()
        {
            ITestDataAccess data = TMBaseHelper.CreateDataWrapper(_action);
            foreach (var entry in _entries)
            {
                if (entry.Item2 == EntryKind.Flag)
                    ((CheckBox)entry.Item3).Checked = data.ReadBool(entry.Item1, bool.TryParse(entry.Item4, out bool bDefault) && bDefault);
                else
                    entry.Item3.Text = data.ReadString(entry.Item1, entry.Item4);
            }
        }

        /// <summary>Checks the fields (<see cref="CheckFields(out string, out Control)"/>), then writes them to the action.</summary>
        public virtual bool SaveAndValidate(out string stMessage, out Control failedControl)
        {
            if (!CheckFields(out stMessage, out failedControl))
                return false;
            ITestDataAccess data = TMBaseHelper.CreateDataWrapper(_action);
            foreach (var entry in _entries)
            {
                if (entry.Item2 == EntryKind.Flag)
                    data.UpdateBool(entry.Item1, ((CheckBox)entry.Item3).Checked);
                else
                    data.UpdateString(entry.Item1, entry.Item3.Text);
            }
            return true;
        }

        /// <summary>True when the fields may be saved; else the reason and the field at fault.</summary>
        protected virtual bool CheckFields(out string stMessage, out Control failedControl)
        {
            stMessage = null;
            failedControl = null;
            return true;
        }

        public bool CanExecuteStandardCommand(Guid commandGuid) => false;

        public void ExecuteStandardCommand(Guid commandGuid)
        {
        }
    }
}
