// Written for this build: the dialog that lets the user pick one of a controller's network adapters (name, description, MAC).
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Redundancy
{
    internal class SelectNetworkAdapterDialog : Form
    {
        private readonly ListView _list = new ListView();
        private readonly List<NetworkAdapter> _adapters = new List<NetworkAdapter>();

        public SelectNetworkAdapterDialog()
        {
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.MultiSelect = false;
            _list.Dock = DockStyle.Fill;
            _list.Columns.Add(Properties.Resources.NetworkAdapterColumnName);
            _list.Columns.Add(Properties.Resources.NetworkAdapterColumnDescription);
            _list.Columns.Add(Properties.Resources.NetworkAdapterColumnMacAddress);
            _list.DoubleClick += (s, e) => { if (GetSelectedAdapter() != null) DialogResult = DialogResult.OK; };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Bottom };
            Controls.Add(_list);
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            StartPosition = FormStartPosition.CenterParent;
        }

        public void AddAdapter(NetworkAdapter adapter)
        {
            _adapters.Add(adapter);
            _list.Items.Add(new ListViewItem(new[] { adapter.Name, adapter.Description, adapter.MacAddress }));
        }

        /// <summary>The adapter selected in the list (null: none).</summary>
        public NetworkAdapter GetSelectedAdapter()
        {
            return _list.SelectedIndices.Count == 1 ? _adapters[_list.SelectedIndices[0]] : null;
        }

        /// <summary>Selects the adapter at this index (as a click in the list does).</summary>
        internal void SelectAdapter(int nIndex)
        {
            _list.SelectedIndices.Clear();
            _list.SelectedIndices.Add(nIndex);
        }
    }
}
