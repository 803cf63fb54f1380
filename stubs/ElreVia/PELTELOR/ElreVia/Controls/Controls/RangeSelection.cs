// Stand-in of the host (IDE core) type RangeSelection: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>A selection of the characters between two offsets (in either order).</summary>
    public class RangeSelection : Selection
    {
        readonly int _nStart;
        readonly int _nEnd;

        public RangeSelection(int nStart, int nEnd)
        {
            _nStart = Math.Min(nStart, nEnd);
            _nEnd = Math.Max(nStart, nEnd);
        }

        public override int Start
        {
            get { return _nStart; }
        }

        public override int End
        {
            get { return _nEnd; }
        }
    }
}
