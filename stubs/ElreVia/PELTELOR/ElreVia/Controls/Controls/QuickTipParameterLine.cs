// Stand-in of the host (IDE core) type QuickTipParameterLine: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A parameter line of a quick tip: its cells (scope, name, type, comment).</summary>
    public class QuickTipParameterLine
    {
        readonly List<QuickTipParameterCell> _cells = new List<QuickTipParameterCell>();

        public void AddParameterCell(QuickTipParameterCell cell)
        {
            _cells.Add(cell);
        }

        public IList<QuickTipParameterCell> Cells
        {
            get { return _cells.AsReadOnly(); }
        }
    }
}
