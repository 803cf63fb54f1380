// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type MTokenId: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>An identifier token.</summary>
    public class MTokenId : MToken, IMTokenId
    {
        public MTokenId(string stName, ITokPos pos)
            : base(EMTokenType.Id, stName, pos)
        {
        }

        public string Name
        {
            get { return Text; }
        }
    }
}
