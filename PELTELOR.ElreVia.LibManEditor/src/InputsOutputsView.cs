// Missing code of part 141 (library manager editor), written for this build: the inputs and outputs page of the library contents.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.NavigatorControl;

namespace PELTELOR.ElreVia.LibManEditor
{
    /// <summary>
    /// The variables of a signature of a library (one row each: name, kind, type, initial value, comment); a double click
    /// on a variable of a type of the library asks the navigator to show that type.
    /// </summary>
    public class InputsOutputsView : UserControl
    {
        /// <summary>The editor that can show the objects the page names.</summary>
        public interface INavigator
        {
            /// <summary>The navigator of the library's contents.</summary>
            INavigatorControl NavigatorControl { get; }

            /// <summary>The tree of the referenced libraries.</summary>
            Control LibraryTreeControl { get; }

            /// <summary>Shows the signature (selects its library and object).</summary>
            void NavigateTo(ISignature signature);
        }

        readonly ListView _listView = new ListView();
        ISignature _signature;
        IPreCompileContext _context;

        public InputsOutputsView()
        {
            _listView.Dock = DockStyle.Fill;
            _listView.View = View.Details;
            _listView.FullRowSelect = true;
            _listView.HideSelection = false;
            _listView.Columns.Add(Strings.ColumnName, 140);
            _listView.Columns.Add(Strings.ColumnScope, 90);
            _listView.Columns.Add(Strings.ColumnType, 120);
            _listView.Columns.Add(Strings.ColumnInitial, 90);
            _listView.Columns.Add(Strings.ColumnComment, 200);
            _listView.DoubleClick += OnDoubleClick;
            Controls.Add(_listView);
        }

        /// <summary>The editor asked to show types named by the page, or null.</summary>
        public INavigator Navigator { get; set; }

        /// <summary>Shows the signature's variables (of the pre-compiled language model it comes from); null: none.</summary>
        public void Initialize(ISignature signature, IPreCompileContext context, Guid applicationGuid)
        {
            _signature = signature;
            _context = context;
            _listView.BeginUpdate();
            _listView.Items.Clear();
            if (signature != null)
            {
                IList<VariableInfo> inputs, outputs, others, all;
                Common.GetAllVariables(context, signature, applicationGuid, out inputs, out outputs, out others, out all);
                foreach (VariableInfo info in all)
                {
                    if (VisibilityUtil.IsHiddenVariable(signature, info.Variable, GUIHidingFlags.None))
                        continue;
                    _listView.Items.Add(new ListViewItem(new[]
                    {
                        info.Variable.OrgName, Scope(info.Variable), info.DisplayType == null ? string.Empty : info.DisplayType.ToString(),
                        info.ExpInitialValue == null ? string.Empty : info.ExpInitialValue.ToString(), info.Variable.Comment ?? string.Empty
                    }) { Tag = info });
                }
            }
            _listView.EndUpdate();
        }

        /// <summary>The rows shown: name, kind, type, initial value, comment.</summary>
        public string[][] Rows
        {
            get
            {
                return _listView.Items.Cast<ListViewItem>().Select(item => item.SubItems.Cast<ListViewItem.ListViewSubItem>().Select(sub => sub.Text).ToArray()).ToArray();
            }
        }

        /// <summary>Chooses the row of the variable of that name (case ignored), if there is one.</summary>
        public void SelectVariable(string stName)
        {
            foreach (ListViewItem item in _listView.Items)
            {
                bool bMatch = string.Equals(item.Text, stName, StringComparison.OrdinalIgnoreCase);
                item.Selected = bMatch;
                if (bMatch)
                    item.EnsureVisible();
            }
        }

        static string Scope(IVariable variable)
        {
            if (variable.GetFlag(VarFlag.InOut))
                return "VAR_IN_OUT";
            if (variable.GetFlag(VarFlag.Input))
                return "VAR_INPUT";
            if (variable.GetFlag(VarFlag.Output))
                return "VAR_OUTPUT";
            if (variable.GetFlag(VarFlag.Global))
                return "VAR_GLOBAL";
            return "VAR";
        }

        void OnDoubleClick(object sender, EventArgs e)
        {
            var info = _listView.SelectedItems.Count == 1 ? _listView.SelectedItems[0].Tag as VariableInfo : null;
            if (info == null || info.DisplayType == null || Navigator == null || _context == null)
                return;
            ISignature typeSignature = _context.GetSignature(info.DisplayType.ToString());
            if (typeSignature != null)
                Navigator.NavigateTo(typeSignature);
        }
    }
}
