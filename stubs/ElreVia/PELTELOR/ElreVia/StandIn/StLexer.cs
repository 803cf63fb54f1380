// Stand-in of the host (IDE core) type StLexer: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The lexer of structured text of the stand-in host: names, keywords, operators, literals
    /// (numbers, times, dates, strings), comments ((* *), //, /// documentation), pragmas ({ })
    /// and direct addresses (%IX0.0). Used by the scanner and the line scanner.
    /// </summary>
    internal static class StLexer
    {
        internal struct Lexeme
        {
            public int Offset;
            public int Length;
            /// <summary>The kind as the line scanner reports it (keywords and operators as KeywordOrOperator).</summary>
            public TokenType LineType;
            /// <summary>The kind as the scanner reports it (operator words and symbols as Operator).</summary>
            public TokenType ScanType;
            public Operator Operator;
            /// <summary>A block comment that the text ends inside.</summary>
            public bool Incomplete;
        }

        static readonly string[] s_keywords =
        {
            "IF", "THEN", "ELSIF", "ELSE", "END_IF", "CASE", "OF", "END_CASE", "FOR", "TO", "BY", "DO", "END_FOR",
            "WHILE", "END_WHILE", "REPEAT", "UNTIL", "END_REPEAT", "EXIT", "CONTINUE", "RETURN", "JMP",
            "VAR", "VAR_INPUT", "VAR_OUTPUT", "VAR_IN_OUT", "VAR_GLOBAL", "VAR_TEMP", "VAR_STAT", "VAR_EXTERNAL",
            "VAR_ACCESS", "VAR_CONFIG", "END_VAR", "CONSTANT", "RETAIN", "PERSISTENT", "AT",
            "PROGRAM", "END_PROGRAM", "FUNCTION", "END_FUNCTION", "FUNCTION_BLOCK", "END_FUNCTION_BLOCK",
            "METHOD", "END_METHOD", "ACTION", "END_ACTION", "PROPERTY", "END_PROPERTY", "INTERFACE", "END_INTERFACE",
            "TYPE", "END_TYPE", "STRUCT", "END_STRUCT", "UNION", "END_UNION", "ARRAY", "POINTER", "REFERENCE",
            "EXTENDS", "IMPLEMENTS", "THIS", "SUPER", "__TRY", "__CATCH", "__FINALLY", "__ENDTRY"
        };

        /// <summary>The words and symbols that are operators, with their operator code.</summary>
        static readonly Dictionary<string, Operator> s_operators = new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase)
        {
            { "AND", Operator.And }, { "OR", Operator.Or }, { "XOR", Operator.Xor }, { "NOT", Operator.Not }, { "MOD", Operator.Mod },
            { "BOOL", Operator.Bool }, { "INT", Operator.Int }, { "DINT", Operator.DInt }, { "UINT", Operator.UInt },
            { "LINT", Operator.Long }, { "REAL", Operator.Real }, { "STRING", Operator.String }, { "TIME", Operator.Time },
            { "WORD", Operator.Word },
            { ":=", Operator.assign }, { "+", Operator.Plus }, { "-", Operator.Minus }, { "*", Operator.Times }, { "/", Operator.Divide },
            { "=", Operator.Equal }, { "<>", Operator.NotEqual }, { "<", Operator.Less }, { ">", Operator.Greater },
            { "<=", Operator.LessEqual }, { ">=", Operator.GreaterEqual }, { ".", Operator.Access },
            { "CASE", Operator.kwCASE }, { "OF", Operator.kwOF }, { "ELSE", Operator.kwELSE }, { "END_CASE", Operator.kwEND_CASE }
        };

        static readonly Operator[] s_dataTypes = { Operator.Bool, Operator.Int, Operator.DInt, Operator.UInt, Operator.Long, Operator.Real, Operator.String, Operator.Time, Operator.Word };

        static readonly string[] s_conversionOperators = { "BOOL_TO_INT", "INT_TO_BOOL", "INT_TO_REAL", "REAL_TO_INT", "INT_TO_STRING", "STRING_TO_INT", "DINT_TO_REAL", "REAL_TO_DINT" };

        static readonly string[] s_multiCharSymbols = { ":=", "=>", "<>", "<=", ">=", "**", ".." };

        internal static bool IsKeyword(string stWord)
        {
            return Array.IndexOf(s_keywords, stWord.ToUpperInvariant()) >= 0;
        }

        /// <summary>The operator code of a word or symbol; Invalid when it is none.</summary>
        internal static Operator OperatorOf(string stText)
        {
            Operator op;
            return stText != null && s_operators.TryGetValue(stText, out op) ? op : Operator.Invalid;
        }

        /// <summary>The text of an operator code; null when it has none.</summary>
        internal static string TextOf(Operator op)
        {
            foreach (KeyValuePair<string, Operator> pair in s_operators)
                if (pair.Value == op)
                    return pair.Key;
            return null;
        }

        /// <summary>The word operators (keywords the language treats as operators), for the keyword lists.</summary>
        internal static Operator[] GetOperators()
        {
            List<Operator> ops = new List<Operator>();
            foreach (KeyValuePair<string, Operator> pair in s_operators)
                if (!ops.Contains(pair.Value))
                    ops.Add(pair.Value);
            return ops.ToArray();
        }

        internal static Operator[] GetKeywordOperators()
        {
            return new[] { Operator.kwCASE, Operator.kwOF, Operator.kwELSE, Operator.kwEND_CASE };
        }

        internal static Operator[] GetDataTypes()
        {
            return (Operator[])s_dataTypes.Clone();
        }

        internal static string[] GetConversionOperators()
        {
            return (string[])s_conversionOperators.Clone();
        }

        /// <summary>
        /// The lexeme at the offset; <paramref name="bInBlockComment"/> when the text at the offset
        /// continues a block comment of earlier text.
        /// </summary>
        internal static Lexeme Next(string s, int nOffset, bool bInBlockComment)
        {
            Lexeme lx = new Lexeme { Offset = nOffset, Operator = Operator.Invalid };
            int n = s.Length;
            int i = nOffset;
            char c = s[i];
            if (bInBlockComment || (c == '(' && i + 1 < n && s[i + 1] == '*'))
            {
                int nEnd = s.IndexOf("*)", bInBlockComment ? i : i + 2, StringComparison.Ordinal);
                lx.Length = (nEnd < 0 ? n : nEnd + 2) - i;
                lx.Incomplete = nEnd < 0;
                lx.LineType = lx.ScanType = TokenType.Comment;
                return lx;
            }
            if (char.IsWhiteSpace(c))
            {
                while (i < n && char.IsWhiteSpace(s[i]))
                    i++;
                return Make(lx, i, TokenType.Whitespace, TokenType.Whitespace);
            }
            if (c == '/' && i + 1 < n && s[i + 1] == '/')
            {
                TokenType type = i + 2 < n && s[i + 2] == '/' ? TokenType.DocComment : TokenType.Comment;
                int nEnd = s.IndexOf('\n', i);
                return Make(lx, nEnd < 0 ? n : nEnd, type, TokenType.Comment);
            }
            if (c == '{')
            {
                int nEnd = s.IndexOf('}', i);
                return Make(lx, nEnd < 0 ? n : nEnd + 1, TokenType.Pragma, TokenType.PragmaBegin);
            }
            if (c == '\'' || c == '"')
            {
                i++;
                while (i < n && s[i] != c)
                    i += s[i] == '$' ? 2 : 1;
                TokenType type = c == '\'' ? TokenType.SingleByteString : TokenType.DoubleByteString;
                return Make(lx, Math.Min(n, i + 1), type, TokenType.StringConstant);
            }
            if (c == '%')
            {
                i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '.' || s[i] == '*'))
                    i++;
                return Make(lx, i, TokenType.DirectVariableAbsolute, TokenType.Identifier);
            }
            if (char.IsDigit(c))
            {
                bool bReal = false;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '#'))
                    i++;
                if (i + 1 < n && s[i] == '.' && char.IsDigit(s[i + 1]))
                {
                    bReal = true;
                    i++;
                    while (i < n && (char.IsDigit(s[i]) || s[i] == '_' || ((s[i] == 'E' || s[i] == 'e') && i + 1 < n)))
                    {
                        if ((s[i] == 'E' || s[i] == 'e') && (s[i + 1] == '-' || s[i + 1] == '+'))
                            i++;
                        i++;
                    }
                }
                TokenType type = bReal ? TokenType.Real : TokenType.Integer;
                return Make(lx, i, type, bReal ? TokenType.RealConstant : TokenType.IntConstant);
            }
            if (char.IsLetter(c) || c == '_')
            {
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_'))
                    i++;
                string stWord = s.Substring(nOffset, i - nOffset);
                if (i < n && s[i] == '#')
                    return TypedLiteral(lx, s, nOffset, i, stWord.ToUpperInvariant());
                string stUpper = stWord.ToUpperInvariant();
                if (stUpper == "TRUE" || stUpper == "FALSE")
                    return Make(lx, i, TokenType.Boolean, TokenType.Keyword);
                Operator op = OperatorOf(stWord);
                if (op != Operator.Invalid && !IsKeyword(stWord))
                {
                    lx = Make(lx, i, TokenType.KeywordOrOperator, TokenType.Operator);
                    lx.Operator = op;
                    return lx;
                }
                if (IsKeyword(stWord))
                {
                    lx = Make(lx, i, TokenType.KeywordOrOperator, TokenType.Keyword);
                    lx.Operator = op;
                    return lx;
                }
                return Make(lx, i, TokenType.Identifier, TokenType.Identifier);
            }
            foreach (string stSymbol in s_multiCharSymbols)
            {
                if (string.CompareOrdinal(s, i, stSymbol, 0, stSymbol.Length) == 0)
                {
                    lx = Make(lx, i + stSymbol.Length, TokenType.KeywordOrOperator, TokenType.Operator);
                    lx.Operator = OperatorOf(stSymbol);
                    return lx;
                }
            }
            if ("+-*/=<>.,;:()[]^&#".IndexOf(c) >= 0)
            {
                lx = Make(lx, i + 1, TokenType.KeywordOrOperator, TokenType.Operator);
                lx.Operator = OperatorOf(c.ToString());
                return lx;
            }
            return Make(lx, i + 1, TokenType.Error, TokenType.InvalidToken);
        }

        static Lexeme TypedLiteral(Lexeme lx, string s, int nStart, int nHash, string stPrefix)
        {
            int i = nHash + 1;
            while (i < s.Length && (char.IsLetterOrDigit(s[i]) || "_.:-+".IndexOf(s[i]) >= 0))
                i++;
            TokenType type;
            switch (stPrefix)
            {
                case "T":
                case "TIME":
                    return Make(lx, i, TokenType.Duration, TokenType.TimeConstant);
                case "LT":
                case "LTIME":
                    return Make(lx, i, TokenType.LongDuration, TokenType.TimeConstant);
                case "D":
                case "DATE":
                    type = TokenType.Date;
                    break;
                case "DT":
                case "DATE_AND_TIME":
                    type = TokenType.DateAndTime;
                    break;
                case "TOD":
                case "TIME_OF_DAY":
                    type = TokenType.TimeOfDay;
                    break;
                default:
                    // a typed number (e.g. INT#5, 16#FF) or an enumeration value (E_Color#Red)
                    type = char.IsDigit(s[nHash + 1 < s.Length ? nHash + 1 : nHash]) ? TokenType.Integer : TokenType.Identifier;
                    break;
            }
            return Make(lx, i, type, type == TokenType.Integer ? TokenType.IntConstant : TokenType.Identifier);
        }

        static Lexeme Make(Lexeme lx, int nEnd, TokenType lineType, TokenType scanType)
        {
            lx.Length = nEnd - lx.Offset;
            lx.LineType = lineType;
            lx.ScanType = scanType;
            return lx;
        }
    }
}
