// Stand-in of the host (IDE core) type CaseJumpTable: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A run of consecutive case values, made by <see cref="CodeAdapter.MakeJumpTables"/>.</summary>
    internal class CaseJumpTable : IJumpTable
    {
        readonly IExpression[] _values;

        public CaseJumpTable(long lStart, long lEnd, IExpression[] values)
        {
            Start = lStart;
            End = lEnd;
            _values = values;
        }

        public long Start { get; }

        public long End { get; }

        public int Count
        {
            get { return _values.Length; }
        }

        public IExpression this[int nIndex]
        {
            get { return _values[nIndex]; }
        }
    }
}
