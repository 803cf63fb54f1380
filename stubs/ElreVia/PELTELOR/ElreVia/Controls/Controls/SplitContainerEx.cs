// Stand-in of the host (IDE core) type SplitContainerEx: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The host's split container, which keeps the ratio of its panels when it is resized.</summary>
    public class SplitContainerEx : SplitContainer
    {
        /// <summary>The share of the first panel (0..1) the container returns to.</summary>
        public double RestoredSplitterRatio { get; set; }
    }
}
