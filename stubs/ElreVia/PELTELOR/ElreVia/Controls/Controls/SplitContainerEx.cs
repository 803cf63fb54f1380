// Stand-in of the host (IDE core) type SplitContainerEx: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The host's split container, which keeps the ratio of its panels when it is resized.</summary>
    public class SplitContainerEx : SplitContainer
    {
        /// <summary>The share of the first panel (0..1) the container returns to.</summary>
        public double RestoredSplitterRatio { get; set; }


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
            Panel2Collapsed = false;
            Panel1Collapsed = true;
        }

        public void MinimizePanel2()
        {
            Panel1Collapsed = false;
            Panel2Collapsed = true;
        }

        /// <summary>Shows both panels again.</summary>
        public void RestorePanels()
        {
            Panel1Collapsed = false;
            Panel2Collapsed = false;
        }
    }
}
