// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type MTokenStream: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>The tokens of a parse, one after the other (the last is the end of input).</summary>
    public class MTokenStream : IMTokenStream
    {
        readonly IList<MToken> _tokens;
        int _nIndex;

        public MTokenStream(IList<MToken> tokens)
        {
            _tokens = tokens;
        }

        public bool HasToken
        {
            get { return _nIndex < _tokens.Count; }
        }

        public IMToken Peek()
        {
            return _tokens[_nIndex];
        }

        public void Consume()
        {
            _nIndex++;
        }

        public int CurrentLine
        {
            get { return Current.Pos.Line; }
        }

        public int CurrentColumn
        {
            get { return Current.Pos.Column; }
        }

        IMToken Current
        {
            get { return _tokens[System.Math.Min(_nIndex, _tokens.Count - 1)]; }
        }
    }
}
