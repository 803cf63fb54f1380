// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type MTokenOp: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An operator token.</summary>
    public class MTokenOp : MToken, IMTokenOp
    {
        public MTokenOp(string stOperator, ITokPos pos)
            : base(EMTokenType.Op, stOperator, pos)
        {
        }

        public string Operator
        {
            get { return Text; }
        }
    }
}
