// Missing code of part 180 (not shipped): the dialog that picks the target library of a library mapping, written for this build from its caller.
using System;
using System.Linq;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>
    /// Lets the user pick the library a mapping leads to: an installed library (all versions), or "ignore" (the
    /// mapping's source is then not loaded).
    /// </summary>
    internal class TargetLibraryLabelTreeTableViewEditorDialog : Form
    {
        private readonly ListBox _libraries = new ListBox { Dock = DockStyle.Fill };

        internal TargetLibraryLabelTreeTableViewEditorDialog()
        {
            Text = Strings.TargetLibrary;
            Width = 420;
            Height = 360;
            StartPosition = FormStartPosition.CenterParent;
            _libraries.Items.Add(Strings.Ignore);
            foreach (IManagedLibrary library in APEnvironment.ManagedLibraryMgr.GetAllLibraries(true).OrderBy(l => l.DisplayName, StringComparer.OrdinalIgnoreCase))
                _libraries.Items.Add(library.DisplayName);
            _libraries.SelectedIndex = 0;
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            Controls.Add(_libraries);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
            _libraries.DoubleClick += (sender, e) => { DialogResult = DialogResult.OK; };
        }

        /// <summary>The chosen library's display name, or the marker "$ignore$" of an ignored library (as the mapping node shows it).</summary>
        internal object Result
        {
            get { return _libraries.SelectedIndex <= 0 ? (object)"$ignore$" : _libraries.SelectedItem; }
        }
    }
}
