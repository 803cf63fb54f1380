// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type MToken: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A token of a module declaration (<see cref="MTokenizer"/>); ToString gives its text.</summary>
    public class MToken : IMToken
    {
        public MToken(EMTokenType type, string stText, ITokPos pos)
        {
            TokenType = type;
            Text = stText;
            Pos = pos;
        }

        public EMTokenType TokenType { get; }

        public string Text { get; }

        public ITokPos Pos { get; }

        public override string ToString()
        {
            return TokenType == EMTokenType.EOI ? "<end of input>" : Text;
        }
    }
}
