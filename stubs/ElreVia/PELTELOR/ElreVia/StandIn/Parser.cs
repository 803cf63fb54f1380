// Stand-in of the host (IDE core) type Parser: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The structured text parser of the stand-in host: a plain recursive-descent parser of
    /// expressions (names, literals, unary and binary operators, component access, indexing, calls
    /// and X_TO_Y conversions) and of elementary type names. It does not typify.
    /// </summary>
    internal class Parser : IParser2, IParser4
    {
        enum Kind { Name, Integer, Real, String, WString, Symbol, Address, End }

        struct Token
        {
            public Kind Kind;
            public string Text;
            public int Offset;
        }

        /// <summary>Operators by precedence, the loosest first.</summary>
        static readonly Dictionary<string, Operator>[] s_binaryLevels =
        {
            new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "OR", Operator.Or } },
            new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "XOR", Operator.Xor } },
            new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "AND", Operator.And }, { "&", Operator.And } },
            new Dictionary<string, Operator> { { "=", Operator.Equal }, { "<>", Operator.NotEqual } },
            new Dictionary<string, Operator> { { "<", Operator.Less }, { ">", Operator.Greater }, { "<=", Operator.LessEqual }, { ">=", Operator.GreaterEqual } },
            new Dictionary<string, Operator> { { "+", Operator.Plus }, { "-", Operator.Minus } },
            new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "*", Operator.Times }, { "/", Operator.Divide }, { "MOD", Operator.Mod } },
        };

        static readonly HashSet<string> s_keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase) { "OR", "XOR", "AND", "MOD", "NOT", "TRUE", "FALSE" };

        readonly Scanner _scanner;
        /// <summary>The scanner's text (read anew, since a caller may initialize the scanner with another text).</summary>
        string _stText
        {
            get { return _scanner.Text; }
        }
        List<Token> _tokens;
        int _nToken;

        public Parser(Scanner scanner)
        {
            _scanner = scanner ?? throw new ArgumentNullException("scanner");
        }

        /// <summary>
        /// The type the text declares: an elementary type by its name, or an array, a string of a length, a pointer, a
        /// reference or a subrange as <see cref="DeclaredTypes"/> reads them; null for anything else (a user type's name too).
        /// </summary>
        public ICompiledType ParseTypeDeclaration()
        {
            TypeClass typeClass;
            string stText = _stText.Trim();
            if (TypeNames.TryGetClass(stText, out typeClass))
                return new CompiledType(typeClass);
            ICompiledType type = DeclaredTypes.Parse(stText);
            return type is UserdefType ? null : type;
        }

        /// <summary>
        /// The signature of a global variable list of that name: the variables of the VAR_GLOBAL sections of the text
        /// (with their attributes and initial values; pragmas such as {allowpaths} are skipped).
        /// </summary>
        public ISignature ParseGlobalVarlist(string stName)
        {
            var signature = new PrecompileSignature(-1, stName, Operator.GVL, 0, null, null, null);
            List<SourceToken> all = SourceToken.Read(_stText, true);
            var code = new List<SourceToken>();
            foreach (SourceToken token in all)
            {
                if (!token.IsComment)
                    code.Add(token);
            }
            int nNextId = 0;
            PreCompileContext.ReadSections(signature, _stText, all, code, 0, ref nNextId);
            return signature;
        }

        public IExpression ParseExpression()
        {
            _tokens = Tokenize(true);
            _nToken = 0;
            if (Current.Kind == Kind.End)
                return null;
            IExpression expression = ParseBinary(0);
            if (Current.Kind != Kind.End)
                return Error();
            return expression;
        }

        /// <summary>One operand (a literal, or a name with its accesses and calls) from where the last operand ended; null at the end.</summary>
        public IExpression ParseOperand()
        {
            if (_tokens == null)
            {
                _tokens = Tokenize(false);
                _nToken = 0;
            }
            if (Current.Kind == Kind.End)
                return null;
            return ParsePrimary();
        }

        Token Current
        {
            get { return _tokens[_nToken]; }
        }

        bool IsSymbol(string stSymbol)
        {
            return (Current.Kind == Kind.Symbol || Current.Kind == Kind.Name) && string.Equals(Current.Text, stSymbol, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>An error node holding the text from the current token on; the rest is not parsed.</summary>
        ErrorExpression Error()
        {
            var error = new ErrorExpression(_stText.Substring(Math.Min(Current.Offset, _stText.Length)));
            _nToken = _tokens.Count - 1;
            return error;
        }

        IExpression ParseBinary(int nLevel)
        {
            if (nLevel == s_binaryLevels.Length)
                return ParseUnary();
            IExpression left = ParseBinary(nLevel + 1);
            Operator code;
            while ((Current.Kind == Kind.Symbol || Current.Kind == Kind.Name) && s_binaryLevels[nLevel].TryGetValue(Current.Text, out code))
            {
                _nToken++;
                left = new OperatorExpression(code, left, ParseBinary(nLevel + 1));
            }
            return left;
        }

        IExpression ParseUnary()
        {
            if (IsSymbol("-"))
            {
                _nToken++;
                return new OperatorExpression(Operator.Negate, ParseUnary());
            }
            if (IsSymbol("NOT"))
            {
                _nToken++;
                return new OperatorExpression(Operator.Not, ParseUnary());
            }
            return ParsePrimary();
        }

        IExpression ParsePrimary()
        {
            Token token = Current;
            switch (token.Kind)
            {
                case Kind.Integer:
                    _nToken++;
                    return IntegerLiteral(token.Text);
                case Kind.Address:
                    AddressExpression address = AddressExpression.TryParse(token.Text);
                    if (address == null)
                        return Error();
                    _nToken++;
                    return address;
                case Kind.Real:
                    _nToken++;
                    return new LiteralExpression(token.Text, LiteralValue.FromFloat(double.Parse(token.Text.Replace("_", ""), CultureInfo.InvariantCulture)), TypeClass.LREAL);
                case Kind.String:
                case Kind.WString:
                    _nToken++;
                    return new LiteralExpression(token.Text, LiteralValue.FromString(Unquote(token.Text)), token.Kind == Kind.String ? TypeClass.STRING : TypeClass.WSTRING);
                case Kind.Symbol when token.Text == "(":
                    _nToken++;
                    IExpression inner = ParseBinary(0);
                    if (!IsSymbol(")"))
                        return Error();
                    _nToken++;
                    return inner;
                case Kind.Name when string.Equals(token.Text, "TRUE", StringComparison.OrdinalIgnoreCase) || string.Equals(token.Text, "FALSE", StringComparison.OrdinalIgnoreCase):
                    _nToken++;
                    return new LiteralExpression(token.Text.ToUpperInvariant(), LiteralValue.FromBool(token.Text.Length == 4), TypeClass.BOOL);
                case Kind.Name when !s_keywords.Contains(token.Text):
                    if (token.Text.Contains("__") && !_scanner.AllowMultipleUnderlines)
                        return Error();
                    _nToken++;
                    return ParseAccesses(new VariableExpression(token.Text) { SourcePosition = new SourcePosition(0, Guid.Empty, 0, (short)token.Offset, (short)token.Text.Length) });
                default:
                    return Error();
            }
        }

        /// <summary>Component accesses, indexes and calls after a name.</summary>
        IExpression ParseAccesses(IExpression expression)
        {
            while (true)
            {
                if (IsSymbol("."))
                {
                    _nToken++;
                    if (Current.Kind != Kind.Name || s_keywords.Contains(Current.Text))
                        return Error();
                    expression = new CompoAccessExpression(expression, new VariableExpression(Current.Text));
                    _nToken++;
                }
                else if (IsSymbol("["))
                {
                    _nToken++;
                    List<IExpression> accesses = ParseList("]");
                    if (accesses == null)
                        return Error();
                    expression = new IndexAccessExpression(expression, accesses.ToArray());
                }
                else if (IsSymbol("("))
                {
                    _nToken++;
                    List<IExpression> args = ParseList(")");
                    if (args == null)
                        return Error();
                    expression = Call(expression, args);
                }
                else
                {
                    return expression;
                }
            }
        }

        /// <summary>Comma-separated expressions up to the closing symbol (consumed); null on a syntax error.</summary>
        List<IExpression> ParseList(string stClose)
        {
            var list = new List<IExpression>();
            if (IsSymbol(stClose))
            {
                _nToken++;
                return list;
            }
            while (true)
            {
                IExpression item = ParseBinary(0);
                if (item is IErrorExpression)
                    return null;
                list.Add(item);
                if (IsSymbol(stClose))
                {
                    _nToken++;
                    return list;
                }
                if (!IsSymbol(","))
                    return null;
                _nToken++;
            }
        }

        /// <summary>A call of FROM_TO_TO with one input is a conversion; any other call keeps its inputs in order.</summary>
        static IExpression Call(IExpression callee, List<IExpression> args)
        {
            string stName = callee.ToString();
            int nTo = stName.IndexOf("_TO_", StringComparison.OrdinalIgnoreCase);
            TypeClass from, to;
            if (callee is IVariableExpression && args.Count == 1 && nTo > 0
                && TypeNames.TryGetClass(stName.Substring(0, nTo), out from) && TypeNames.TryGetClass(stName.Substring(nTo + 4), out to))
                return new ConversionExpression(from, to, args[0]);
            return new CallExpression(callee, args.ConvertAll(a => (IAssignmentExpression)new AssignmentExpression(a)).ToArray());
        }

        /// <summary>A decimal or based (2#, 8#, 16#) integer: signed when it fits a LINT, else unsigned.</summary>
        static IExpression IntegerLiteral(string stText)
        {
            string stDigits = stText.Replace("_", "");
            int nHash = stDigits.IndexOf('#');
            ulong ulValue;
            try
            {
                ulValue = nHash < 0 ? ulong.Parse(stDigits, CultureInfo.InvariantCulture) : Convert.ToUInt64(stDigits.Substring(nHash + 1), int.Parse(stDigits.Substring(0, nHash), CultureInfo.InvariantCulture));
            }
            catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException)
            {
                return new ErrorExpression(stText);
            }
            if (ulValue > long.MaxValue)
                return new LiteralExpression(stText, LiteralValue.FromUnsigned(ulValue), TypeClass.ULINT);
            long lValue = (long)ulValue;
            TypeClass typeClass = lValue <= sbyte.MaxValue ? TypeClass.SINT : lValue <= short.MaxValue ? TypeClass.INT : lValue <= int.MaxValue ? TypeClass.DINT : TypeClass.LINT;
            return new LiteralExpression(stText, LiteralValue.FromSigned(lValue), typeClass);
        }

        /// <summary>The text of a quoted literal: $$, $', $" and $N/$L/$R/$T are read as the characters they stand for.</summary>
        static string Unquote(string stLiteral)
        {
            var sb = new StringBuilder();
            for (int i = 1; i < stLiteral.Length - 1; i++)
            {
                char c = stLiteral[i];
                if (c == '$' && i + 1 < stLiteral.Length - 1)
                {
                    c = stLiteral[++i];
                    switch (char.ToUpperInvariant(c))
                    {
                        case 'N': case 'L': c = '\n'; break;
                        case 'R': c = '\r'; break;
                        case 'T': c = '\t'; break;
                    }
                }
                sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>The tokens of the text; direct addresses (%MW10) are one token only for a whole expression (bAddresses).</summary>
        List<Token> Tokenize(bool bAddresses)
        {
            var tokens = new List<Token>();
            string s = _stText;
            int i = 0;
            while (true)
            {
                while (i < s.Length && char.IsWhiteSpace(s[i]))
                    i++;
                int nStart = i;
                Kind kind;
                if (i >= s.Length)
                {
                    tokens.Add(new Token { Kind = Kind.End, Text = string.Empty, Offset = i });
                    return tokens;
                }
                char c = s[i];
                if (bAddresses && c == '%' && i + 1 < s.Length && char.IsLetter(s[i + 1]))
                {
                    // A direct address (%IX0.1, %MW10, %Q*): read as one token.
                    i++;
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '.' || s[i] == '*'))
                        i++;
                    kind = Kind.Address;
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_'))
                        i++;
                    kind = Kind.Name;
                }
                else if (char.IsDigit(c))
                {
                    kind = Kind.Integer;
                    while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '_'))
                        i++;
                    if (i < s.Length && s[i] == '#')
                    {
                        i++;
                        while (i < s.Length && (char.IsLetterOrDigit(s[i]) || s[i] == '_'))
                            i++;
                    }
                    else
                    {
                        if (i + 1 < s.Length && s[i] == '.' && char.IsDigit(s[i + 1]))
                        {
                            kind = Kind.Real;
                            i++;
                            while (i < s.Length && (char.IsDigit(s[i]) || s[i] == '_'))
                                i++;
                        }
                        if (i < s.Length && (s[i] == 'E' || s[i] == 'e'))
                        {
                            int nExponent = i + 1;
                            if (nExponent < s.Length && (s[nExponent] == '+' || s[nExponent] == '-'))
                                nExponent++;
                            if (nExponent < s.Length && char.IsDigit(s[nExponent]))
                            {
                                kind = Kind.Real;
                                i = nExponent;
                                while (i < s.Length && char.IsDigit(s[i]))
                                    i++;
                            }
                        }
                    }
                }
                else if (c == '\'' || c == '"')
                {
                    kind = c == '\'' ? Kind.String : Kind.WString;
                    i++;
                    while (i < s.Length && s[i] != c)
                        i += s[i] == '$' ? 2 : 1;
                    if (i >= s.Length)
                    {
                        // An open literal: the rest of the text is an error.
                        tokens.Add(new Token { Kind = Kind.Symbol, Text = s.Substring(nStart), Offset = nStart });
                        tokens.Add(new Token { Kind = Kind.End, Text = string.Empty, Offset = s.Length });
                        return tokens;
                    }
                    i++;
                }
                else
                {
                    kind = Kind.Symbol;
                    string stTwo = i + 1 < s.Length ? s.Substring(i, 2) : null;
                    i += stTwo == "<=" || stTwo == ">=" || stTwo == "<>" ? 2 : 1;
                }
                tokens.Add(new Token { Kind = kind, Text = s.Substring(nStart, i - nStart), Offset = nStart });
            }
        }
    }
}
