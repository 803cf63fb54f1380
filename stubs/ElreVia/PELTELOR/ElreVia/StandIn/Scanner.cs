// Stand-in of the host (IDE core) type Scanner: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The structured text scanner of the stand-in host. It knows the token types that the parts ask
    /// for (the end of the text, identifiers); white space before a token is skipped. Key words are
    /// not told apart from identifiers.
    /// </summary>
    internal class Scanner : IScanner
    {
        class Token : IToken
        {
            public Token(TokenType type, int nOffset)
                : this(type, nOffset, 0)
            {
            }

            public Token(TokenType type, int nOffset, int nLength)
            {
                Type = type;
                Offset = nOffset;
                Length = nLength;
            }

            public TokenType Type { get; }

            public int Offset { get; }

            public int SourceOffset
            {
                get { return Offset; }
            }

            public int Length { get; }
        }

        readonly string _stText;
        int _nPosition;

        public Scanner(string stText)
        {
            _stText = stText ?? string.Empty;
            CurrentToken = new Token(TokenType.Undefined, 0);
        }

        /// <summary>The token read last by either scanner.</summary>
        public IToken CurrentToken { get; private set; }

        /// <summary>For an Error token: the character the scanner could not read; empty for other tokens.</summary>
        public string GetError(IToken token)
        {
            if (token == null || token.Type != TokenType.Error)
                return string.Empty;
            return string.Format("unexpected '{0}' at offset {1}", GetTokenText(token), token.SourceOffset);
        }

        /// <summary>The whole text (the stand-in parser reads it itself).</summary>
        internal string Text
        {
            get { return _stText; }
        }

        public bool AllowMultipleUnderlines { get; set; }

        /// <summary>
        /// An identifier is a letter or underscore followed by letters, digits and underscores (two
        /// underscores in a row only with AllowMultipleUnderlines); any other character is an Error token.
        /// </summary>
        public TokenType GetNext(out IToken token)
        {
            while (_nPosition < _stText.Length && char.IsWhiteSpace(_stText[_nPosition]))
                _nPosition++;
            int nOffset = _nPosition;
            if (nOffset >= _stText.Length)
            {
                token = CurrentToken = new Token(TokenType.Eof, nOffset);
                return TokenType.Eof;
            }
            char c = _stText[nOffset];
            if (!char.IsLetter(c) && c != '_')
            {
                _nPosition++;
                token = CurrentToken = new Token(TokenType.Error, nOffset, 1);
                return TokenType.Error;
            }
            int nEnd = nOffset + 1;
            while (nEnd < _stText.Length && (char.IsLetterOrDigit(_stText[nEnd]) || _stText[nEnd] == '_'))
            {
                if (!AllowMultipleUnderlines && _stText[nEnd] == '_' && _stText[nEnd - 1] == '_')
                    break;
                nEnd++;
            }
            _nPosition = nEnd;
            token = CurrentToken = new Token(TokenType.Identifier, nOffset, nEnd - nOffset);
            return TokenType.Identifier;
        }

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

        #region The full structured text scanner (keywords, operators, literals, comments), read with GetNext(ref token)

        int _nFullPosition;

        /// <summary>Where the full scanner goes on (after the last token it read).</summary>
        public int SourceOffset
        {
            get { return _nFullPosition; }
        }

        /// <summary>The next token of the full scanner (white space skipped); Eof at the end of the text.</summary>
        internal TokenType GetNextToken(ref IToken token)
        {
            while (_nFullPosition < _stText.Length)
            {
                StLexer.Lexeme lexeme = StLexer.Next(_stText, _nFullPosition, false);
                _nFullPosition += System.Math.Max(1, lexeme.Length);
                if (lexeme.ScanType == TokenType.Whitespace)
                    continue;
                token = CurrentToken = new Token(lexeme.ScanType, lexeme.Offset, lexeme.Length);
                return lexeme.ScanType;
            }
            token = CurrentToken = new Token(TokenType.Eof, _stText.Length, 0);
            return TokenType.Eof;
        }

        public string GetTokenText(IToken token)
        {
            return _stText.Substring(token.SourceOffset, token.Length);
        }

        public Operator GetOperator(IToken token)
        {
            return StLexer.OperatorOf(GetTokenText(token));
        }

        public string GetOperatorText(Operator op)
        {
            return StLexer.TextOf(op);
        }

        public Operator StrToOpr(string stText)
        {
            return StLexer.OperatorOf(stText);
        }

        public Operator[] GetKeywords(IECLanguage language)
        {
            return StLexer.GetKeywordOperators();
        }

        public Operator[] GetOperators(IECLanguage language)
        {
            return StLexer.GetOperators();
        }

        public Operator[] GetDataTypes()
        {
            return StLexer.GetDataTypes();
        }

        public string[] GetConversionOperators()
        {
            return StLexer.GetConversionOperators();
        }

        #endregion

    }
}
