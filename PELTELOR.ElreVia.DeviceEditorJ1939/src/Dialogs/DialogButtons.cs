// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (the OK/Cancel row of its dialogs).
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939
{
    internal static class DialogButtons
    {
        /// <summary>Puts the content above an OK/Cancel row into the dialog.</summary>
        public static void Add(Form dialog, Control content)
        {
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Right | AnchorStyles.Bottom };
            var row = new Panel { Dock = DockStyle.Bottom, Height = 36 };
            row.Controls.Add(ok);
            row.Controls.Add(cancel);
            ok.Location = new Point(row.Width - 170, 6);
            cancel.Location = new Point(row.Width - 85, 6);
            dialog.Controls.Add(content);
            dialog.Controls.Add(row);
            dialog.AcceptButton = ok;
            dialog.CancelButton = cancel;
            dialog.ClientSize = new Size(520, 400);
            dialog.StartPosition = FormStartPosition.CenterParent;
        }
    }
}
