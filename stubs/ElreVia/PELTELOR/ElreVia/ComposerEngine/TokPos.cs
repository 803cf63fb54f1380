// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type TokPos: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>Where a token is in its text (line and column from 1).</summary>
    public class TokPos : ITokPos
    {
        public TokPos(int nLine, int nColumn, int nLength)
        {
            Line = nLine;
            Column = nColumn;
            Length = nLength;
        }

        public int Line { get; }

        public int Column { get; }

        public int Length { get; }
    }
}
