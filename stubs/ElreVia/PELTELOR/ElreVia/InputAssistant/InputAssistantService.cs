// Stand-in of the host (IDE core) type InputAssistantService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.InputAssistant
{
    /// <summary>
    /// Opens the input assistant. The stand-in's assistant is a modal dialog with one text box
    /// (it lists no categories): OK gives the typed text, Cancel gives null.
    /// </summary>
    public class InputAssistantService
    {
        public string Invoke(IInputAssistantCategory[] categories, IInputAssistantArgumentsFormatter inputFormatter,
            IInputAssistantArgumentsFormatter outputFormatter, IInputAssistantArgumentsFormatter inOutFormatter,
            IInputAssistantArgumentsFormatter returnFormatter, IInputAssistantArgumentsFormatter instanceFormatter,
            int nProjectHandle, Guid applicationGuid, IList<Guid> objectGuids, IWin32Window owner, out Guid selectedObjectGuid)
        {
            selectedObjectGuid = Guid.Empty;
            using (var form = new Form { Text = "Input Assistant", FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent })
            using (var textBox = new TextBox { Dock = DockStyle.Top })
            using (var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom })
            {
                form.Controls.Add(textBox);
                form.Controls.Add(ok);
                form.AcceptButton = ok;
                return form.ShowDialog(owner) == DialogResult.OK ? textBox.Text : null;
            }
        }
    }
}
