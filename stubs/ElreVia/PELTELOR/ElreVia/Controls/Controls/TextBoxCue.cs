// Stand-in of the host (IDE core) type TextBoxCue: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A text box that shows a grey hint (the cue text) while it is empty. The stand-in keeps the cue as a property and its tool tip.</summary>
    public class TextBoxCue : TextBox
    {
        readonly ToolTip _toolTip = new ToolTip();
        string _stCueText = string.Empty;

        public string CueText
        {
            get { return _stCueText; }
            set
            {
                _stCueText = value ?? string.Empty;
                _toolTip.SetToolTip(this, _stCueText);
            }
        }

        /// <summary>Whether the cue stays shown while the box has the focus (and is empty).</summary>
        public bool ShowEvenIfFocused { get; set; }
    }
}
