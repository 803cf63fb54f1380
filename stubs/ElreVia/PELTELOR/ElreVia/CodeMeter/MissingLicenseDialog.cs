// Stand-in of the host (IDE core) type MissingLicenseDialog: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.CodeMeter
{
    /// <summary>Lists the missing licences; the user retries the check, goes on without them, or quits.</summary>
    public class MissingLicenseDialog : Form
    {
        readonly ListBox _list = new ListBox();

        public MissingLicenseDialog()
        {
            Text = "Missing licences";
            ClientSize = new Size(560, 300);
            StartPosition = FormStartPosition.CenterScreen;
            _list.Dock = DockStyle.Fill;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(MakeButton("Cancel", MissingLicenseDialogResult.Cancel));
            buttons.Controls.Add(MakeButton("Ignore", MissingLicenseDialogResult.Ignore));
            buttons.Controls.Add(MakeButton("Retry", MissingLicenseDialogResult.Retry));
            Controls.Add(_list);
            Controls.Add(buttons);
            Result = MissingLicenseDialogResult.Cancel;
        }

        public MissingLicenseDialogResult Result { get; private set; }

        public MissingLicenseDialogUsage Usage { get; private set; }

        public void Initialize(IEnumerable<RequiredLicenseInfo> missingLicenses, MissingLicenseDialogUsage usage)
        {
            Usage = usage;
            _list.Items.Clear();
            foreach (RequiredLicenseInfo info in missingLicenses)
                _list.Items.Add(info.ToString());
        }

        Button MakeButton(string stText, MissingLicenseDialogResult result)
        {
            var button = new Button { Text = stText, AutoSize = true };
            button.Click += (s, e) => { Result = result; Close(); };
            return button;
        }
    }
}
