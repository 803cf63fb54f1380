// Stand-in of the host (IDE core) type Scanner: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The structured text scanner of the stand-in host. It knows the token types that the parts ask
    /// for (the end of the text); white space before a token is skipped.
    /// </summary>
    internal class Scanner : IScanner
    {
        class Token : IToken
        {
            public Token(TokenType type, int nOffset)
            {
                Type = type;
                Offset = nOffset;
            }

            public TokenType Type { get; }

            public int Offset { get; }
        }

        readonly string _stText;
        int _nPosition;

        public Scanner(string stText)
        {
            _stText = stText ?? string.Empty;
        }

        /// <summary>The whole text (the stand-in parser reads it itself).</summary>
        internal string Text
        {
            get { return _stText; }
        }

        public bool AllowMultipleUnderlines { get; set; }

        public int Match(TokenType type, bool bConsume, out IToken token)
        {
            int nOffset = _nPosition;
            while (nOffset < _stText.Length && char.IsWhiteSpace(_stText[nOffset]))
                nOffset++;
            token = null;
            if (type != TokenType.Eof || nOffset < _stText.Length)
                return -1;
            token = new Token(type, nOffset);
            if (bConsume)
                _nPosition = nOffset;
            return nOffset;
        }
    }
}
