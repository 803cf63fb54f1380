// Stand-in of the host (IDE core) type TreeTableViewCellEditControl: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The edit box of a tree table view's cell: a frame with the text box the value is typed in; its text is the text box's.</summary>
    internal class TreeTableViewCellEditControl : Panel
    {
        readonly TextBox _textBox;

        internal TreeTableViewCellEditControl(string stText)
        {
            _textBox = new TextBox { Dock = DockStyle.Fill, BorderStyle = BorderStyle.None, Text = stText ?? string.Empty };
            Controls.Add(_textBox);
        }

        public override string Text
        {
            // The base constructor may ask before the text box is made.
            get { return _textBox == null ? base.Text : _textBox.Text; }
            set
            {
                if (_textBox == null)
                    base.Text = value;
                else
                    _textBox.Text = value;
            }
        }
    }
}
