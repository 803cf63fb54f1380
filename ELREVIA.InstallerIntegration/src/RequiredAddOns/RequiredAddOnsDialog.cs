using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ELREVIA.InstallerIntegration.RequiredAddOns
{
    /// <summary>Offers the add-ons that the project needs, each checked; OK installs the checked ones.</summary>
    public class RequiredAddOnsDialog : Form
    {
        readonly ListView _lvAddOns;

        public RequiredAddOnsDialog(IEnumerable<IAddOnInformation> requiredAddOns)
        {
            Text = Strings.RequiredAddOnsDialog_Text;
            ClientSize = new Size(480, 300);
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = ShowInTaskbar = false;

            var hint = new Label { Text = Strings.RequiredAddOnsDialog_Hint, Dock = DockStyle.Top, Height = 40 };
            _lvAddOns = new ListView { Dock = DockStyle.Fill, View = View.Details, CheckBoxes = true, FullRowSelect = true, HeaderStyle = ColumnHeaderStyle.Nonclickable };
            _lvAddOns.Columns.Add(Strings.RequiredAddOnsDialog_Name, 300);
            _lvAddOns.Columns.Add(Strings.RequiredAddOnsDialog_Version, 120);
            foreach (IAddOnInformation addOn in requiredAddOns.OrderBy(a => a.Name))
                _lvAddOns.Items.Add(new ListViewItem(new[] { addOn.Name, addOn.Version?.ToString() }) { Tag = addOn, Checked = true });

            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 36, FlowDirection = FlowDirection.RightToLeft };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = cancel;

            Controls.Add(_lvAddOns);
            Controls.Add(buttons);
            Controls.Add(hint);
        }

        /// <summary>The checked add-ons.</summary>
        public IEnumerable<IAddOnInformation> GetSelectedAddOns()
        {
            return _lvAddOns.Items.OfType<ListViewItem>().Where(i => i.Checked).Select(i => (IAddOnInformation)i.Tag).ToList();
        }
    }
}
