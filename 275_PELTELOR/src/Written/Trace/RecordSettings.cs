// Written for this build: the record page of the trace configuration dialog (name, sample rate, appearance) in its plainest form.
using System;
using System.Globalization;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.InputAssistant;

namespace PELTELOR.ElreVia.Trace
{
    /// <summary>
    /// The settings of a trace record: its name (fixed for a device trace), the refresh rate it is shown with, and a
    /// button that opens the appearance dialog on the record.
    /// </summary>
    public class RecordSettings : UserControl
    {
        readonly IMetaObject _moTrace;
        readonly TraceManager _manager;
        readonly bool _bDeviceTrace;
        readonly IInputAssistantCategory2 _catParams;
        readonly TextBox _textBoxName = new TextBox();
        readonly Label _labelName = new Label { Text = "Name:", AutoSize = true };
        readonly Label _labelRefresh = new Label { AutoSize = true };
        readonly Button _buttonAppearance = new Button { Text = "Edit Appearance...", AutoSize = true };
        RecordNode _node;

        public RecordSettings(IMetaObject moTrace, TraceManager manager, bool bDeviceTrace, IInputAssistantCategory2 catParams, int nRefreshRateMillis)
        {
            _moTrace = moTrace;
            _manager = manager;
            _bDeviceTrace = bDeviceTrace;
            _catParams = catParams;
            RefreshRateMillis = nRefreshRateMillis;
            _labelName.Location = new System.Drawing.Point(8, 12);
            _textBoxName.Location = new System.Drawing.Point(100, 8);
            _textBoxName.Width = 200;
            _textBoxName.ReadOnly = bDeviceTrace;
            _labelRefresh.Location = new System.Drawing.Point(8, 44);
            _labelRefresh.Text = "Refresh rate: " + nRefreshRateMillis.ToString(CultureInfo.InvariantCulture) + " ms";
            _buttonAppearance.Location = new System.Drawing.Point(8, 72);
            _buttonAppearance.Click += OnAppearanceClick;
            Controls.AddRange(new Control[] { _labelName, _textBoxName, _labelRefresh, _buttonAppearance });
        }

        /// <summary>The refresh rate of the recording in ms.</summary>
        public int RefreshRateMillis { get; }

        /// <summary>The name as edited.</summary>
        public string RecordName
        {
            get { return _textBoxName.Text; }
            set { _textBoxName.Text = value; }
        }

        /// <summary>Shows the record of the node.</summary>
        public void Fill(RecordNode node)
        {
            _node = node;
            _textBoxName.Text = node.Record.RecordName;
        }

        /// <summary>Writes the edited name back into the record (a device trace's name stays; an empty name is not taken).</summary>
        public void SaveData()
        {
            if (_node == null || _bDeviceTrace)
                return;
            string st = _textBoxName.Text.Trim();
            if (st.Length > 0)
                _node.Record.RecordName = st;
        }

        /// <summary>Marks the faulty span of the record's name.</summary>
        public void SelectError(InputPosition inputPosition, short nErrorOffset, int nErrorLength)
        {
            if (inputPosition != InputPosition.InRecord || nErrorOffset < 0 || nErrorLength <= 0)
                return;
            int nStart = Math.Min(nErrorOffset, _textBoxName.TextLength);
            _textBoxName.Select(nStart, Math.Min(nErrorLength, _textBoxName.TextLength - nStart));
        }

        void OnAppearanceClick(object sender, EventArgs e)
        {
            if (_node == null)
                return;
            using (var dialog = new EditAppearanceDialog(_node.Record))
                dialog.ShowDialog(this);
        }
    }
}
