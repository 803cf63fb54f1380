// Written for this build: the dialog of the ALDARIO base plug-in (part 091) that picks two parameter lists and compares them.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.ParameterList.Compare.Diff;
using ALDARIO.Combivis.Base.ParameterList.Editor;
using ALDARIO.Utilities.Diff;
using ALDARIO.Utilities.Diff.Engine;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

namespace ALDARIO.Combivis.Base
{
    /// <summary>
    /// Lets the user pick two parameter lists of the primary project (preset with the lists given) and the columns to
    /// compare, then shows the differences in the diff results dialog.
    /// </summary>
    public class ParameterListComparer : Form
    {
        /// <summary>The columns compared unless the user chooses others.</summary>
        public const ParameterListColumnMask DefaultColumns = ParameterListColumnMask.DeviceRef | ParameterListColumnMask.Address
            | ParameterListColumnMask.SubIndex | ParameterListColumnMask.Set | ParameterListColumnMask.RW | ParameterListColumnMask.OfflineValue;

        private readonly ComboBox _list1 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly ComboBox _list2 = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly CheckedListBox _columns = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };

        public ParameterListComparer(IPelteVia list1, IPelteVia list2)
        {
            Text = Properties.Resources.rsCompareParameterListsCommandName;
            Width = 420;
            Height = 380;
            StartPosition = FormStartPosition.CenterParent;
            var compare = new Button { Text = "Compare", Dock = DockStyle.Bottom };
            compare.Click += (s, e) => ShowDifferences();
            Controls.Add(_columns);
            Controls.Add(_list2);
            Controls.Add(_list1);
            Controls.Add(compare);
            foreach (ParameterListColumnMask column in Enum.GetValues(typeof(ParameterListColumnMask)))
                if (column != ParameterListColumnMask.None)
                    _columns.Items.Add(column, (DefaultColumns & column) == column);
            foreach (IPelteVia list in AvailableLists())
            {
                _list1.Items.Add(new ListItem(list));
                _list2.Items.Add(new ListItem(list));
            }
            Select(_list1, list1);
            Select(_list2, list2);
        }

        /// <summary>The first (source) list.</summary>
        public IPelteVia List1 { get { return (_list1.SelectedItem as ListItem)?.List; } set { Select(_list1, value); } }

        /// <summary>The second (destination) list.</summary>
        public IPelteVia List2 { get { return (_list2.SelectedItem as ListItem)?.List; } set { Select(_list2, value); } }

        /// <summary>The columns chosen for the compare.</summary>
        public ParameterListColumnMask CompareColumns
        {
            get
            {
                var mask = ParameterListColumnMask.None;
                foreach (ParameterListColumnMask column in _columns.CheckedItems)
                    mask |= column;
                return mask;
            }
            set
            {
                for (int i = 0; i < _columns.Items.Count; i++)
                {
                    var column = (ParameterListColumnMask)_columns.Items[i];
                    _columns.SetItemChecked(i, (value & column) == column);
                }
            }
        }

        /// <summary>The differences of the two lists in the chosen columns (spans of unchanged, replaced, deleted and added entries).</summary>
        public List<DiffResultSpan> Compare()
        {
            if (List1 == null || List2 == null)
                throw new InvalidOperationException("Two parameter lists must be chosen.");
            var options = new ParameterListDiffOptions(CompareColumns);
            var engine = new DiffEngine<DiffParameter>();
            engine.ProcessDiff(new DiffList<DiffParameter>(Entries(List1, options)), new DiffList<DiffParameter>(Entries(List2, options)), DiffEngineLevel.Medium);
            return engine.DiffReport();
        }

        /// <summary>Opens the diff results dialog for the chosen lists.</summary>
        public DiffResultsDialog ShowDifferences()
        {
            if (List1 == null || List2 == null)
                return null;
            var options = new ParameterListDiffOptions(CompareColumns);
            var dialog = new DiffResultsDialog();
            dialog.ShowParameterListDiff(Entries(List1, options), Entries(List2, options), Name(List1), Name(List2), options);
            return dialog;
        }

        private static IEnumerable<DiffParameter> Entries(IPelteVia list, ParameterListDiffOptions options)
        {
            return list.GetViewModel().Entries.Select(e => new DiffParameter(e, options)).ToList();
        }

        private static string Name(IPelteVia list)
        {
            return list.MetaObject != null ? list.MetaObject.Name : string.Empty;
        }

        /// <summary>The parameter lists of the primary project.</summary>
        private static IEnumerable<IPelteVia> AvailableLists()
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            if (project == null)
                yield break;
            foreach (IMetaObjectStub stub in ObjectAndDeviceTreeHelper.GetAllALDARIOParameterListStubs(project.Handle))
            {
                var list = SystemInstances.ObjectMgr.GetObjectToRead(stub.ProjectHandle, stub.ObjectGuid).Object as IPelteVia;
                if (list != null)
                    yield return list;
            }
        }

        private static void Select(ComboBox box, IPelteVia list)
        {
            if (list == null)
                return;
            foreach (ListItem item in box.Items)
            {
                if (ReferenceEquals(item.List, list) || (item.List.MetaObject != null && list.MetaObject != null && item.List.MetaObject.ObjectGuid == list.MetaObject.ObjectGuid))
                {
                    box.SelectedItem = item;
                    return;
                }
            }
            var added = new ListItem(list);
            box.Items.Add(added);
            box.SelectedItem = added;
        }

        private class ListItem
        {
            public ListItem(IPelteVia list) { List = list; }

            public IPelteVia List { get; private set; }

            public override string ToString() { return Name(List); }
        }
    }
}
