// Stand-in of the host's test manager plug-in (type SelectObjectControl): a plain replacement so the test drivers compile and run; not the real host.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Controls
{
    /// <summary>
    /// The field in which a configuration page names a project object by its dotted path: a text box (the stand-in
    /// offers no object tree to pick from), its errors shown beside it.
    /// </summary>
    [TypeGuid("{F4DCE7E6-4E9C-4E7F-9FB6-6B193C0C1B5E}")]
    public class SelectObjectControl : UserControl, ISelectObjectControl2
    {
        readonly TextBox _textBox = new TextBox { Dock = DockStyle.Fill };
        readonly ErrorProvider _errorProvider = new ErrorProvider();

        public SelectObjectControl()
        {
            Height = _textBox.PreferredHeight;
            Controls.Add(_textBox);
            _textBox.TextChanged += (s, e) => TextChanged?.Invoke(this, e);
        }

        public string ObjectPath
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value ?? string.Empty; }
        }

        public void SetError(string message)
        {
            _errorProvider.SetError(_textBox, message ?? string.Empty);
        }

        /// <summary>The objects that may be chosen; the text box takes any path.</summary>
        public AllowedObjectDelegate AllowedObjectCallback { get; set; }

        public Control Control => this;

        public new event EventHandler TextChanged;

        public bool NameOnly { get; set; }

        public bool ShowHiddenObjects { get; set; }
    }
}
