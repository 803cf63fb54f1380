// Written for this build: 277's text box of the type cell (not shipped): it takes the place of the cell editor's text
// box (which it hides) and reports the Tab key, which a text box would otherwise give to the dialog.
using System;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.HarmonyExtension.TypeHint
{
    /// <summary>
    /// Laid over the cell editor's text box: it shows and edits the same text (each change is written back to the text
    /// box, which the cell editor reads when the edit ends) and raises <see cref="CustomizedTabKeyDown"/> for Tab.
    /// </summary>
    internal class KeyBoardTextBox : TextBox
    {
        readonly TextBox _inner;

        public KeyBoardTextBox(TextBox inner)
        {
            _inner = inner;
            if (inner != null)
            {
                Bounds = inner.Bounds;
                Dock = inner.Dock;
                Font = inner.Font;
                Text = inner.Text;
                SelectionStart = Text.Length;
                inner.Visible = false;
            }
        }

        /// <summary>Raised when Tab is pressed in the text box.</summary>
        public event EventHandler CustomizedTabKeyDown;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            if (_inner != null)
                _inner.Text = Text;
        }

        protected override bool IsInputKey(Keys keyData)
        {
            return keyData == Keys.Tab || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Tab && !e.Control && !e.Alt)
            {
                CustomizedTabKeyDown?.Invoke(this, EventArgs.Empty);
                e.Handled = true;
                e.SuppressKeyPress = true;
                return;
            }
            base.OnKeyDown(e);
        }
    }
}
