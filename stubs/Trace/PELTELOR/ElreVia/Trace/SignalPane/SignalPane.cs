// Stand-in of the host (IDE core) type SignalPane of the trace plug-in: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Trace.SignalPane
{
    /// <summary>
    /// The list of a trace's signals, each with a check box that shows or hides it in the diagram. A click on a check box
    /// toggles its signal; the list is then filled anew from the signals.
    /// </summary>
    public class SignalPane : UserControl
    {
        readonly ListView _list = new ListView { Dock = DockStyle.Fill, View = View.List, CheckBoxes = true };
        readonly List<KeyValuePair<string, bool>> _signals = new List<KeyValuePair<string, bool>>();

        public SignalPane()
        {
            Controls.Add(_list);
            _list.MouseUp += OnTreeTableViewMouseUp;
        }

        /// <summary>How often the list was filled anew.</summary>
        public int RefillCount { get; private set; }

        /// <summary>The signals (name, shown).</summary>
        public IList<KeyValuePair<string, bool>> Signals
        {
            get { return _signals; }
        }

        /// <summary>Fills the list anew from the signals.</summary>
        public void Refill()
        {
            RefillCount++;
            _list.BeginUpdate();
            _list.Items.Clear();
            foreach (KeyValuePair<string, bool> signal in _signals)
                _list.Items.Add(new ListViewItem(signal.Key) { Checked = signal.Value });
            _list.EndUpdate();
        }

        void OnTreeTableViewMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            ListViewItem item = _list.GetItemAt(e.X, e.Y);
            if (item == null)
                return;
            int nIndex = item.Index;
            _signals[nIndex] = new KeyValuePair<string, bool>(_signals[nIndex].Key, !_signals[nIndex].Value);
            Refill();
        }
    }
}
