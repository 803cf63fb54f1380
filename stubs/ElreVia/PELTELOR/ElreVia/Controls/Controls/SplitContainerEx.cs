// Stand-in of the host (IDE core) type SplitContainerEx: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The host's split container, which keeps the ratio of its panels when it is resized.</summary>
    public class SplitContainerEx : SplitContainer
    {
        double _restoredSplitterRatio;

        /// <summary>
        /// The share of the first panel (0..1) the container returns to: while both panels are shown, the share they have
        /// now; a ratio set is applied at once.
        /// </summary>
        public double RestoredSplitterRatio
        {
            get
            {
                if (!Panel1Collapsed && !Panel2Collapsed && Extent > 0)
                    _restoredSplitterRatio = (double)SplitterDistance / Extent;
                return _restoredSplitterRatio;
            }
            set
            {
                _restoredSplitterRatio = value;
                int nDistance = (int)System.Math.Round(value * Extent);
                if (!Panel1Collapsed && !Panel2Collapsed && nDistance >= Panel1MinSize && nDistance <= Extent - Panel2MinSize - SplitterWidth)
                    SplitterDistance = nDistance;
            }
        }

        int Extent
        {
            get { return Orientation == Orientation.Horizontal ? Height : Width; }
        }


        /// <summary>The first panel is minimized (the second fills the container).</summary>
        public bool Panel1Minimized
        {
            get { return Panel1Collapsed; }
        }

        public bool Panel2Minimized
        {
            get { return Panel2Collapsed; }
        }

        public void MinimizePanel1()
        {
            _restoredSplitterRatio = RestoredSplitterRatio;
            Panel2Collapsed = false;
            Panel1Collapsed = true;
        }

        public void MinimizePanel2()
        {
            _restoredSplitterRatio = RestoredSplitterRatio;
            Panel1Collapsed = false;
            Panel2Collapsed = true;
        }

        /// <summary>Shows both panels again.</summary>
        public void RestorePanels()
        {
            Panel1Collapsed = false;
            Panel2Collapsed = false;
            RestoredSplitterRatio = _restoredSplitterRatio;
        }
    }
}
