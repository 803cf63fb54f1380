// Stand-in of the host (IDE core) type TreeTableView: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>The control that shows a tree table; between BeginUpdate and EndUpdate it does not lay out or redraw.</summary>
    public class TreeTableView : Control
    {
        int _nUpdateDepth;

        public void BeginUpdate()
        {
            if (_nUpdateDepth++ == 0)
                SuspendLayout();
        }

        public void EndUpdate()
        {
            if (_nUpdateDepth > 0 && --_nUpdateDepth == 0)
            {
                ResumeLayout();
                Invalidate();
            }
        }
    }
}
