// Missing vendor code (ALDARIO.Combivis.Controls.Dialogs), written for part 107: a dialog that asks for one line of text.
using System.Drawing;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls.Dialogs
{
    /// <summary>A modal dialog with a prompt, a text box and OK/Cancel.</summary>
    public static class TextInputBox
    {
        /// <summary>
        /// Asks for a text: the box starts with <paramref name="text"/>; on OK the entered text is
        /// handed back in it (on Cancel it stays as it was).
        /// </summary>
        /// <summary>The same over an owner window (written for part 091).</summary>
        public static DialogResult GetString(IWin32Window owner, string caption, string prompt, ref string text)
        {
            return GetString(caption, prompt, ref text);
        }

        public static DialogResult GetString(string caption, string prompt, ref string text)
        {
            using (Form form = new Form())
            using (Label label = new Label())
            using (TextBox textBox = new TextBox())
            using (Button ok = new Button())
            using (Button cancel = new Button())
            {
                form.Text = caption;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.StartPosition = FormStartPosition.CenterParent;
                form.MinimizeBox = false;
                form.MaximizeBox = false;
                form.ShowInTaskbar = false;
                form.ClientSize = new Size(360, 100);
                label.Text = prompt;
                label.SetBounds(10, 10, 340, 20);
                textBox.Text = text;
                textBox.SetBounds(10, 35, 340, 20);
                ok.Text = "OK";
                ok.DialogResult = DialogResult.OK;
                ok.SetBounds(194, 65, 75, 25);
                cancel.Text = "Cancel";
                cancel.DialogResult = DialogResult.Cancel;
                cancel.SetBounds(275, 65, 75, 25);
                form.Controls.AddRange(new Control[] { label, textBox, ok, cancel });
                form.AcceptButton = ok;
                form.CancelButton = cancel;

                DialogResult result = form.ShowDialog();
                if (result == DialogResult.OK)
                    text = textBox.Text;
                return result;
            }
        }
    }
}
