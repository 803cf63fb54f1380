// Stand-in of the host (IDE core) type Scanner: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The structured text scanner of the stand-in host: identifiers, key words and operators (both as operator
    /// tokens with their codes), literals and direct addresses; white space, comments and pragmas before a token are
    /// skipped.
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

            public int PositionOffset
            {
                get { return Offset; }
            }

            public int SourceOffset
            {
                get { return Offset; }
            }

            public int Length { get; }
        }

        string _stText;
        int _nPosition;

        public Scanner(string stText)
        {
            _stText = stText ?? string.Empty;
            CurrentToken = new Token(TokenType.Undefined, 0);
        }

        public void Initialize(string stText)
        {
            _stText = stText ?? string.Empty;
            _nPosition = 0;
            CurrentToken = new Token(TokenType.Undefined, 0);
        }

        /// <summary>The text scanned.</summary>
        public override string ToString()
        {
            return _stText;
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

        /// <summary>Whether GetNext hands white space as Whitespace tokens (else it skips it).</summary>
        public bool IncludeWhitespaces { get; set; }

        /// <summary>
        /// The next token: an identifier (a letter or underscore followed by letters, digits and underscores; two
        /// underscores in a row only with AllowMultipleUnderlines, else it is an Error token), a key word or operator
        /// (an Operator token: GetOperator gives its code), TRUE or FALSE (Boolean), a literal, a direct address; Eof at
        /// the end of the text.
        /// </summary>
        public TokenType GetNext(out IToken token)
        {
            while (_nPosition < _stText.Length)
            {
                StLexer.Lexeme lexeme = StLexer.Next(_stText, _nPosition, false);
                _nPosition += System.Math.Max(1, lexeme.Length);
                TokenType type;
                switch (lexeme.ScanType)
                {
                    case TokenType.Whitespace:
                        if (!IncludeWhitespaces)
                            continue;
                        type = TokenType.Whitespace;
                        break;
                    case TokenType.Comment:
                    case TokenType.PragmaBegin:
                        continue;
                    case TokenType.Identifier:
                        if (lexeme.LineType == TokenType.DirectVariableAbsolute)
                            type = TokenType.DirectVariable;
                        else if (!AllowMultipleUnderlines && _stText.IndexOf("__", lexeme.Offset, lexeme.Length, System.StringComparison.Ordinal) >= 0)
                            type = TokenType.Error;
                        else
                            type = TokenType.Identifier;
                        break;
                    case TokenType.Keyword:
                        type = lexeme.LineType == TokenType.Boolean ? TokenType.Boolean : lexeme.Operator != Operator.Invalid ? TokenType.Operator : TokenType.Keyword;
                        break;
                    case TokenType.Operator:
                        type = TokenType.Operator;
                        break;
                    case TokenType.InvalidToken:
                        type = TokenType.Error;
                        break;
                    default:
                        // a literal, as the line scanner tells it (e.g. a WSTRING literal apart from a STRING literal)
                        type = lexeme.LineType;
                        break;
                }
                token = CurrentToken = new Token(type, lexeme.Offset, lexeme.Length);
                return type;
            }
            token = CurrentToken = new Token(TokenType.Eof, _stText.Length);
            return TokenType.Eof;
        }

        /// <summary>
        /// Whether the next token is of the type: for Eof, whether only white space is left (its offset); for another type,
        /// the length of the next token when it is of that type (read on when asked to consume it); -1 and no token when not.
        /// </summary>
        public int Match(TokenType type, bool bConsume, out IToken token)
        {
            if (type != TokenType.Eof)
            {
                int nSaved = _nPosition;
                IToken savedCurrent = CurrentToken;
                IToken next;
                bool bMatch = GetNext(out next) == type;
                if (!bMatch || !bConsume)
                {
                    _nPosition = nSaved;
                    CurrentToken = savedCurrent;
                }
                token = bMatch ? next : null;
                return bMatch ? next.Length : -1;
            }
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

        /// <summary>Where scanning goes on (after the last token read).</summary>
        public int SourceOffset
        {
            get { return _nPosition; }
        }

        /// <summary>The next token of the full scanner (white space skipped); Eof at the end of the text.</summary>
        internal TokenType GetNextToken(ref IToken token)
        {
            while (_nPosition < _stText.Length)
            {
                StLexer.Lexeme lexeme = StLexer.Next(_stText, _nPosition, false);
                _nPosition += System.Math.Max(1, lexeme.Length);
                if (lexeme.ScanType == TokenType.Whitespace)
                    continue;
                token = CurrentToken = new Token(lexeme.ScanType, lexeme.Offset, lexeme.Length);
                return lexeme.ScanType;
            }
            token = CurrentToken = new Token(TokenType.Eof, _stText.Length, 0);
            return TokenType.Eof;
        }

        /// <summary>The identifier the token stands for: its text.</summary>
        public string GetIdentifier(IToken token)
        {
            return token == null ? null : GetTokenText(token);
        }

        /// <summary>Scanning goes on after the token (the next token read is the one after it).</summary>
        public void SetPosition(IToken token)
        {
            if (token == null)
                throw new System.ArgumentNullException("token");
            _nPosition = System.Math.Min(_stText.Length, token.SourceOffset + token.Length);
            CurrentToken = token;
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

        /// <summary>The operator's text in upper case (<paramref name="bUpperCase"/>) or as the scanner knows it; null when it has none.</summary>
        public string GetOperatorText(Operator op, bool bUpperCase)
        {
            string stText = StLexer.TextOf(op);
            return stText != null && bUpperCase ? stText.ToUpperInvariant() : stText;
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
