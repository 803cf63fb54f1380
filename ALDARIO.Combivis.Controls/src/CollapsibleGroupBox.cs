// Written for this build (family control library, from its callers in 091's parameter-list editor): a group box that folds to its caption line.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls
{
    /// <summary>A group box with a collapse box: collapsed it is only its caption high, expanded it has FullSize.</summary>
    public class CollapsibleGroupBox : GroupBox
    {
        public delegate void CollapseBoxClickedEventHandler(object sender);

        private bool _collapsed;
        private Size _fullSize;

        /// <summary>Raised when the user clicks the collapse box (the caption line).</summary>
        public event CollapseBoxClickedEventHandler CollapseBoxClickedEvent;

        public Size FullSize
        {
            get { return _fullSize; }
            set { _fullSize = value; if (!_collapsed) Size = value; }
        }

        public int FullHeight { get { return _fullSize.Height; } }

        public int CollapsedHeight { get { return Font.Height + 6; } }

        public bool IsCollapsed
        {
            get { return _collapsed; }
            set
            {
                _collapsed = value;
                Height = value ? CollapsedHeight : (_fullSize.Height > 0 ? _fullSize.Height : Height);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Y <= CollapsedHeight)
            {
                IsCollapsed = !IsCollapsed;
                CollapseBoxClickedEvent?.Invoke(this);
            }
        }
    }
}
