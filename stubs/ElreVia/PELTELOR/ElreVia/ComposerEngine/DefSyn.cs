// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type DefSyn: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>A definition as written: its name and the tokens of its value.</summary>
    public class DefSyn : IDefSyn
    {
        public DefSyn(string stName, ISourcePos pos, IList<MToken> valTokens)
        {
            Name = stName;
            Pos = pos;
            Tokens = valTokens;
        }

        public string Name { get; }

        public ISourcePos Pos { get; }

        /// <summary>The tokens of the value (without the end of input).</summary>
        public IList<MToken> Tokens { get; }

        public IList<IMToken> ValTokens
        {
            get { return System.Linq.Enumerable.ToList(System.Linq.Enumerable.Cast<IMToken>(Tokens)); }
        }
    }
}
