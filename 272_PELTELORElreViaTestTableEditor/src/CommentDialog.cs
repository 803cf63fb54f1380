// Written for this build: the comment dialog of the Edit Comment command (not shipped with part 272), from its caller.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.TestTableEditor
{
    /// <summary>Asks for the comment of a test table element: a multi-line text with OK and Cancel.</summary>
    internal class CommentDialog : Form
    {
        private readonly TextBox _tbComment = new TextBox { Multiline = true, AcceptsReturn = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };

        public CommentDialog()
        {
            Text = Strings.EditComment;
            ClientSize = new System.Drawing.Size(400, 200);
            StartPosition = FormStartPosition.CenterParent;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 28 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(_tbComment);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The comment text.</summary>
        public string Comment
        {
            get { return _tbComment.Text; }
            set { _tbComment.Text = value ?? string.Empty; }
        }
    }
}
