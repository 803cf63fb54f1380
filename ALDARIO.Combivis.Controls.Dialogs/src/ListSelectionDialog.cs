// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 086: choosing entries of a list.
using System;
using System.Collections;
using System.Linq;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>A modal dialog that lists entries (by their text) and lets the user choose one or several.</summary>
    public class ListSelectionDialog : Form
    {
        readonly Label _labelDescription = new Label();
        readonly ListBox _listBox = new ListBox();
        readonly Button _buttonOK = new Button();
        readonly Button _buttonCancel = new Button();

        public ListSelectionDialog()
        {
            Text = "ALDARIO COMBIVIS 6";
            FormBorderStyle = FormBorderStyle.SizableToolWindow;
            StartPosition = FormStartPosition.CenterParent;
            ShowInTaskbar = false;
            Height = 400;

            _labelDescription.Dock = DockStyle.Top;
            _labelDescription.AutoSize = false;
            _labelDescription.Height = 40;

            _listBox.Dock = DockStyle.Fill;
            _listBox.IntegralHeight = false;
            _listBox.DoubleClick += (sender, e) => { if (_listBox.SelectedIndex >= 0) { DialogResult = DialogResult.OK; } };

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            _buttonCancel.Text = "Cancel";
            _buttonCancel.DialogResult = DialogResult.Cancel;
            _buttonOK.Text = "OK";
            _buttonOK.DialogResult = DialogResult.OK;
            buttons.Controls.Add(_buttonCancel);
            buttons.Controls.Add(_buttonOK);

            Controls.Add(_listBox);
            Controls.Add(_labelDescription);
            Controls.Add(buttons);
            AcceptButton = _buttonOK;
            CancelButton = _buttonCancel;
        }

        /// <summary>The text above the list (none: the list fills the dialog).</summary>
        public string Description
        {
            get { return _labelDescription.Text; }
            set
            {
                _labelDescription.Text = value;
                _labelDescription.Visible = !string.IsNullOrEmpty(value);
            }
        }

        /// <summary>The indexes of the entries chosen when the dialog was closed with OK.</summary>
        public int[] SelectedIndizes { get; private set; } = new int[0];

        /// <summary>
        /// Shows the entries (by their text) with the entries at <paramref name="preSelection"/>
        /// selected; returns how the user closed the dialog.
        /// </summary>
        public DialogResult GetSelection(IWin32Window parent, IList items, bool multiSelect, int[] preSelection)
        {
            _listBox.SelectionMode = multiSelect ? SelectionMode.MultiExtended : SelectionMode.One;
            _listBox.Items.Clear();
            foreach (object item in items)
                _listBox.Items.Add(item);
            foreach (int index in preSelection ?? new int[0])
            {
                if (index >= 0 && index < _listBox.Items.Count)
                    _listBox.SetSelected(index, true);
            }
            DialogResult result = ShowDialog(parent);
            SelectedIndizes = result == DialogResult.OK ? _listBox.SelectedIndices.Cast<int>().ToArray() : new int[0];
            return result;
        }
    }
}
