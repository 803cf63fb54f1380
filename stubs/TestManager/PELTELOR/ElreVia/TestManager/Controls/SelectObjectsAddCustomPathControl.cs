// Stand-in of the host's test manager plug-in (type SelectObjectsAddCustomPathControl): a plain replacement so the test drivers compile and run; not the real host.
using System;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Controls
{
    /// <summary>
    /// The list in which a configuration page names several project objects by their dotted paths: a label and a text box
    /// with one path a line (the stand-in offers no object tree to pick from), its errors shown beside it. The type guid is
    /// the one 252 names (this build's value).
    /// </summary>
    [TypeGuid("{6D1E0D3A-2F5B-4C6E-9B77-3C1F4E8A5B21}")]
    public class SelectObjectsAddCustomPathControl : UserControl, ISelectObjectsAddCustomPathControl
    {
        readonly Label _label = new Label { Dock = DockStyle.Top, AutoSize = true };
        readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill, Multiline = true };
        readonly ErrorProvider _errorProvider = new ErrorProvider();

        public SelectObjectsAddCustomPathControl()
        {
            Controls.Add(_textBox);
            Controls.Add(_label);
        }

        /// <summary>The paths, one a line; empty lines are left out.</summary>
        public string[] ObjectPaths
        {
            get { return _textBox.Lines.Select(l => l.Trim()).Where(l => l.Length > 0).ToArray(); }
            set { _textBox.Lines = value ?? new string[0]; }
        }

        public string ObjectsLabel
        {
            get { return _label.Text; }
            set { _label.Text = value ?? string.Empty; }
        }

        public void SetError(string message)
        {
            _errorProvider.SetError(_textBox, message ?? string.Empty);
        }

        public Control Control => this;
    }
}
