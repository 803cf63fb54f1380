// Written for this build: 170's dialog that lets the user choose one of the controller's network adapters (for the
// Ethernet port of a GOOSE block); only the members its caller uses.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.IEC61850Editor.ElreVia
{
    /// <summary>Lists the adapters added to it (name, description, MAC address); OK takes the selected one.</summary>
    public class NetworkAdaptersForm : Form
    {
        readonly ListView _list = new ListView();
        readonly Button _ok = new Button();
        readonly Button _cancel = new Button();
        NetworkAdapter _selected;

        public NetworkAdaptersForm()
        {
            Text = "Network adapters";
            ClientSize = new Size(460, 260);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            _list.View = View.Details;
            _list.FullRowSelect = true;
            _list.MultiSelect = false;
            _list.Columns.Add("Name", 120);
            _list.Columns.Add("Description", 200);
            _list.Columns.Add("MAC address", 120);
            _list.SetBounds(8, 8, 444, 208);
            _list.DoubleClick += (s, e) => Accept();
            _ok.Text = "OK";
            _ok.SetBounds(296, 224, 75, 25);
            _ok.Click += (s, e) => Accept();
            _cancel.Text = "Cancel";
            _cancel.DialogResult = DialogResult.Cancel;
            _cancel.SetBounds(377, 224, 75, 25);
            Controls.AddRange(new Control[] { _list, _ok, _cancel });
            AcceptButton = _ok;
            CancelButton = _cancel;
        }

        /// <summary>Adds an adapter to the list.</summary>
        public void AddAdapter(NetworkAdapter adapter)
        {
            var item = new ListViewItem(new[] { adapter.stName ?? string.Empty, adapter.stDescription ?? string.Empty, adapter.stMacAddress ?? string.Empty });
            item.Tag = adapter;
            _list.Items.Add(item);
        }

        /// <summary>The adapter chosen with OK; null when the dialog was cancelled or nothing was selected.</summary>
        public NetworkAdapter GetSelectedAdapter()
        {
            return _selected;
        }

        void Accept()
        {
            _selected = _list.SelectedItems.Count == 1 ? (NetworkAdapter)_list.SelectedItems[0].Tag : null;
            DialogResult = DialogResult.OK;
            Close();
        }
    }
}
