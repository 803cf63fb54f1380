// Written for this build: the common frame of 082's query dialogs (not shipped): a message, the input rows, OK and Cancel.
namespace PELTELOR.ElreVia.ScriptDriverSystem.UI
{
    using System.Windows.Forms;

    /// <summary>A message above the input rows; Cancel (and closing the window) is offered only when the query is cancellable.</summary>
    class QueryDialog : Form
    {
        readonly Label _message = new Label { Dock = DockStyle.Top, AutoSize = true, Padding = new Padding(8) };
        readonly FlowLayoutPanel _rows = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, Padding = new Padding(8) };
        readonly Button _ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
        readonly Button _cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };

        internal QueryDialog()
        {
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            Width = 420;
            Height = 240;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, AutoSize = true };
            buttons.Controls.Add(_cancel);
            buttons.Controls.Add(_ok);
            Controls.Add(_rows);
            Controls.Add(buttons);
            Controls.Add(_message);
            AcceptButton = _ok;
            CancelButton = _cancel;
        }

        public string Message
        {
            get { return _message.Text; }
            set { _message.Text = value; }
        }

        public bool Cancellable
        {
            get { return _cancel.Enabled; }
            set
            {
                _cancel.Enabled = value;
                ControlBox = value;
            }
        }

        protected TextBox AddRow(string stLabel, bool bMultiline, bool bHidden)
        {
            if (stLabel != null)
                _rows.Controls.Add(new Label { Text = stLabel, AutoSize = true });
            var box = new TextBox { Width = 380, Multiline = bMultiline, UseSystemPasswordChar = bHidden };
            if (bMultiline)
            {
                box.Height = 100;
                box.AcceptsReturn = true;
                box.ScrollBars = ScrollBars.Vertical;
            }
            _rows.Controls.Add(box);
            return box;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            // A query that is not cancellable ends only with OK.
            if (!Cancellable && DialogResult != DialogResult.OK)
                e.Cancel = true;
            base.OnFormClosing(e);
        }
    }
}
