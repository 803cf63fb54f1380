// Stand-in of the host (IDE core) dialog that adds an object: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// Asks for a new object's settings: the object factory's wizard page, and the name (in the page's name control
    /// when the factory has one, else in a text box of the dialog).
    /// </summary>
    internal class AddObjectDialog : Form
    {
        readonly Control _nameControl;

        public AddObjectDialog(IObjectFactory factory, string stName)
        {
            Text = "Add " + (MainWindow.SafeGet(() => factory.Name, null) ?? factory.GetType().Name);
            ClientSize = new Size(520, 400);
            StartPosition = FormStartPosition.CenterParent;
            Control page = factory.WizardPage;
            _nameControl = factory.ObjectNameControl ?? new TextBox { Dock = DockStyle.Top };
            _nameControl.Text = stName;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.AddRange(new Control[] { cancel, ok });
            if (page != null)
            {
                page.Dock = DockStyle.Fill;
                Controls.Add(page);
            }
            if (_nameControl.Parent == null)
                Controls.Add(_nameControl);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The name the object gets.</summary>
        public string ObjectName
        {
            get { return _nameControl.Text; }
        }
    }
}
