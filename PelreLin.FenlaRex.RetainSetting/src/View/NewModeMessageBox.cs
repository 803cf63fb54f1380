// Written for this build (063's own missing code): the question asked before the retain mode switches the persistent
// variable list (named) to the R/M memory mode; OK goes on, Cancel keeps the mode.
using System.Windows.Forms;

namespace PelreLin.FenlaRex.RetainSetting.View
{
    public class NewModeMessageBox : Form
    {
        public NewModeMessageBox(string objectName)
        {
            ObjectName = objectName;
            Text = Resources.Resource.RETAIN_SETTING_MODE_CAPTION;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = MaximizeBox = false;
            AutoSize = true;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;

            var layout = new TableLayoutPanel { AutoSize = true, ColumnCount = 1, Dock = DockStyle.Fill, Padding = new Padding(12) };
            var message = new Label { AutoSize = true, MaximumSize = new System.Drawing.Size(420, 0), Text = objectName + ": " + Resources.Resource.PERSISTENT_CHANGE_MODE_WARNING };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var buttons = new FlowLayoutPanel { AutoSize = true, FlowDirection = FlowDirection.RightToLeft, Dock = DockStyle.Fill };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            layout.Controls.Add(message);
            layout.Controls.Add(buttons);
            Controls.Add(layout);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>The persistent variable list that the mode switch concerns.</summary>
        public string ObjectName { get; }
    }
}
