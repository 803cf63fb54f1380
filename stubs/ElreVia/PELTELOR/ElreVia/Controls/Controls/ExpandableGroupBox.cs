// Stand-in of the host (IDE core) type ExpandableGroupBox: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A group box that can be collapsed to its caption (its controls are then hidden, its height that of the caption).</summary>
    public class ExpandableGroupBox : GroupBox
    {
        bool _bCollapsed;

        /// <summary>Whether the user may collapse the box.</summary>
        public bool Collapsible { get; set; } = true;

        /// <summary>The height of the box when it is expanded.</summary>
        public int ExpandedHeight { get; set; }

        /// <summary>The tooltip of the box's caption.</summary>
        public string HeaderTooltip { get; set; }

        public bool Collapsed
        {
            get { return _bCollapsed; }
            set
            {
                if (_bCollapsed == value)
                    return;
                _bCollapsed = value;
                if (value)
                {
                    if (ExpandedHeight == 0)
                        ExpandedHeight = Height;
                    Height = Font.Height + Padding.Vertical;
                }
                else if (ExpandedHeight > 0)
                {
                    Height = ExpandedHeight;
                }
                foreach (Control control in Controls)
                    control.Visible = !value;
            }
        }
    }
}
