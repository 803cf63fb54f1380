// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 091: a question with buttons that each give a result code.
using System.Collections.Generic;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>
    /// Shows <see cref="Question"/> with the buttons added (in the order added); clicking one closes the dialog with
    /// its result code. Closing it otherwise leaves <see cref="ResultCode"/> at -1.
    /// </summary>
    public class GenericMultiButtonDialog : Form
    {
        private readonly Label _question = new Label { Dock = DockStyle.Fill, Padding = new Padding(8) };
        private readonly FlowLayoutPanel _buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40, FlowDirection = FlowDirection.LeftToRight };
        private readonly Dictionary<Button, int> _codes = new Dictionary<Button, int>();

        public GenericMultiButtonDialog(bool isResetDialog = false)
        {
            IsResetDialog = isResetDialog;
            Controls.Add(_question);
            Controls.Add(_buttons);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            Width = 480;
            Height = 180;
            ResultCode = -1;
        }

        /// <summary>The dialog asks before something is reset (or created anew).</summary>
        public bool IsResetDialog { get; private set; }

        public string Question { get { return _question.Text; } set { _question.Text = value; } }

        public int ResultCode { get; private set; }

        /// <summary>Adds a button that closes the dialog with this result code (as Cancel when it is a cancel button).</summary>
        public void AddButton(Button button, int resultCode, bool isCancelButton)
        {
            _codes[button] = resultCode;
            button.AutoSize = true;
            button.Click += (s, e) =>
            {
                ResultCode = _codes[button];
                DialogResult = isCancelButton ? DialogResult.Cancel : DialogResult.OK;
            };
            _buttons.Controls.Add(button);
        }

        /// <summary>Clicks the button of this result code (as the user would).</summary>
        public void PerformClick(int resultCode)
        {
            foreach (var pair in _codes)
                if (pair.Value == resultCode)
                    pair.Key.PerformClick();
        }
    }
}
