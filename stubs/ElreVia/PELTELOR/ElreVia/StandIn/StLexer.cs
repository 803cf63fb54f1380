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
            { "CASE", Operator.kwCASE }, { "OF", Operator.kwOF }, { "ELSE", Operator.kwELSE }, { "END_CASE", Operator.kwEND_CASE },
            // operators of the language the input assistant offers, and the symbols of the declarations (their codes)
            { "**", Operator.EXPT }, { "ADR", Operator.ADR }, { "MIN", Operator.MIN }, { "MAX", Operator.MAX }, { "LIMIT", Operator.LIMIT },
            { "MUX", Operator.MUX }, { "SEL", Operator.SEL }, { "SHL", Operator.SHL }, { "SHR", Operator.SHR }, { "ROL", Operator.ROL },
            { "ROR", Operator.ROR }, { "ABS", Operator.ABS }, { "SQRT", Operator.SQRT },
            { ":", Operator.Colon }, { ",", Operator.Comma }, { ";", Operator.EOp_Semicolon }, { "[", Operator.EOp_Index_Start },
            { "]", Operator.EOp_Index_End }, { "(", Operator.ESym_Paren_O }, { ")", Operator.ESym_Paren_C }, { "..", Operator.EOp_Long_Dot },
            { "#", Operator.Hash }
        };

        /// <summary>The operators (words and symbols of expressions) the language offers, in the order listed.</summary>
        static readonly string[] s_languageOperators =
        {
            "AND", "OR", "XOR", "NOT", "MOD", "+", "-", "*", "/", "**", "=", "<>", "<", ">", "<=", ">=", ":=",
            "ADR", "MIN", "MAX", "LIMIT", "MUX", "SEL", "SHL", "SHR", "ROL", "ROR", "ABS", "SQRT"
        };

        /// <summary>The key words that have an operator code of their own (the others are numbered after their place in the list of key words).</summary>
        static readonly Dictionary<string, Operator> s_keywordOperators = new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase)
        {
            { "PROGRAM", Operator.PROGRAM }, { "FUNCTION", Operator.FUNCTION }, { "FUNCTION_BLOCK", Operator.FB }, { "METHOD", Operator.METHOD },
            { "ACTION", Operator.ACTION }, { "PROPERTY", Operator.KProperty }, { "INTERFACE", Operator.KInterfaceDecl }, { "TYPE", Operator.KTypeDecl },
            { "VAR", Operator.VAR }, { "VAR_INPUT", Operator.VarInputBegin }, { "VAR_OUTPUT", Operator.VarOutputBegin },
            { "VAR_IN_OUT", Operator.VarInputOutputBegin }, { "VAR_GLOBAL", Operator.VarGlobalBegin }, { "VAR_TEMP", Operator.VarTempBegin },
            { "VAR_STAT", Operator.VarStaticBegin }, { "VAR_EXTERNAL", Operator.VarExternalBegin }, { "VAR_CONFIG", Operator.VarConfigBegin },
            { "END_VAR", Operator.VarEnd }, { "CONSTANT", Operator.VarConstantBegin }, { "RETAIN", Operator.VarRetainBegin },
            { "PERSISTENT", Operator.VarPersistentBegin }, { "AT", Operator.At }, { "STRUCT", Operator.ETok_StType },
            { "END_STRUCT", Operator.ETok_EndStType }, { "UNION", Operator.ETok_UnionType }, { "END_UNION", Operator.ETok_EndUnionType },
            { "END_TYPE", Operator.ETok_EndType }, { "EXTENDS", Operator.ETok_Extends }, { "IMPLEMENTS", Operator.ETok_Implements },
            { "ARRAY", Operator.ETok_Array }, { "REFERENCE", Operator.ETok_Reference }, { "TO", Operator.ETok_To },
            { "WSTRING", Operator.ETok_String_Int }, { "PUBLIC", Operator.ETok_Public }, { "PRIVATE", Operator.ETok_Private },
            { "PROTECTED", Operator.ETok_Protected }, { "INTERNAL", Operator.ETok_Internal }, { "FINAL", Operator.ETok_Final },
            { "RETURN", Operator.Return }, { "__TRY", Operator.__TRY }, { "__NEW", Operator.__NEW }, { "__DELETE", Operator.__DELETE }
        };

        /// <summary>The texts of kinds of POU that no key word names with that code (e.g. a global variable list).</summary>
        static readonly Dictionary<Operator, string> s_pouKinds = new Dictionary<Operator, string> { { Operator.GVL, "VAR_GLOBAL" } };

        /// <summary>Key words without a code of their own are numbered from here, after their place in the list of key words.</summary>
        const int FIRST_NUMBERED_KEYWORD = 40000;

        /// <summary>The elementary types; those without a code of their own are numbered from here, after their place in this list.</summary>
        static readonly string[] s_elementaryTypes =
        {
            "BOOL", "BYTE", "WORD", "DWORD", "LWORD", "SINT", "USINT", "INT", "UINT", "DINT", "UDINT", "LINT", "ULINT",
            "REAL", "LREAL", "STRING", "WSTRING", "TIME", "LTIME", "DATE", "TIME_OF_DAY", "TOD", "DATE_AND_TIME", "DT", "BIT"
        };

        const int FIRST_NUMBERED_TYPE = 41000;

        static readonly string[] s_conversionOperators = { "BOOL_TO_INT", "INT_TO_BOOL", "INT_TO_REAL", "REAL_TO_INT", "INT_TO_STRING", "STRING_TO_INT", "DINT_TO_REAL", "REAL_TO_DINT" };

        static readonly string[] s_multiCharSymbols = { ":=", "=>", "<>", "<=", ">=", "**", ".." };

        internal static bool IsKeyword(string stWord)
        {
            return Array.IndexOf(s_keywords, stWord.ToUpperInvariant()) >= 0;
        }

        /// <summary>The operator code of a word or symbol (an operator, a key word, an elementary type); Invalid when it is none.</summary>
        internal static Operator OperatorOf(string stText)
        {
            if (stText == null)
                return Operator.Invalid;
            Operator op;
            if (s_operators.TryGetValue(stText, out op) || s_keywordOperators.TryGetValue(stText, out op))
                return op;
            int nKeyword = Array.IndexOf(s_keywords, stText.ToUpperInvariant());
            if (nKeyword >= 0)
                return (Operator)(FIRST_NUMBERED_KEYWORD + nKeyword);
            if (stText.ToUpperInvariant() == "BIT")
                return Operator.BIT;
            int nType = Array.IndexOf(s_elementaryTypes, stText.ToUpperInvariant());
            return nType >= 0 ? (Operator)(FIRST_NUMBERED_TYPE + nType) : Operator.Invalid;
        }

        /// <summary>The text of an operator code; null when it has none.</summary>
        internal static string TextOf(Operator op)
        {
            foreach (KeyValuePair<string, Operator> pair in s_operators)
                if (pair.Value == op)
                    return pair.Key;
            foreach (KeyValuePair<string, Operator> pair in s_keywordOperators)
                if (pair.Value == op)
                    return pair.Key;
            string stKind;
            if (s_pouKinds.TryGetValue(op, out stKind))
                return stKind;
            if (op == Operator.BIT)
                return "BIT";
            int nKeyword = (int)op - FIRST_NUMBERED_KEYWORD;
            if (nKeyword >= 0 && nKeyword < s_keywords.Length)
                return s_keywords[nKeyword];
            int nType = (int)op - FIRST_NUMBERED_TYPE;
            return nType >= 0 && nType < s_elementaryTypes.Length ? s_elementaryTypes[nType] : null;
        }

        /// <summary>The operators of expressions (words and symbols), for the operator lists.</summary>
        internal static Operator[] GetOperators()
        {
            List<Operator> ops = new List<Operator>();
            foreach (string stOperator in s_languageOperators)
                ops.Add(OperatorOf(stOperator));
            return ops.ToArray();
        }

        /// <summary>The key words (each with its code), in the order of the list of key words.</summary>
        internal static Operator[] GetKeywordOperators()
        {
            List<Operator> ops = new List<Operator>();
            foreach (string stKeyword in s_keywords)
            {
                Operator op = OperatorOf(stKeyword);
                if (!ops.Contains(op))
                    ops.Add(op);
            }
            return ops.ToArray();
        }

        /// <summary>The elementary types (each with its code).</summary>
        internal static Operator[] GetDataTypes()
        {
            List<Operator> ops = new List<Operator>();
            foreach (string stType in s_elementaryTypes)
            {
                Operator op = OperatorOf(stType);
                if (!ops.Contains(op))
                    ops.Add(op);
            }
            return ops.ToArray();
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
                    // a typed number (e.g. INT#5, 16#FF, REAL#1.5) or an enumeration value (E_Color#Red)
                    type = char.IsDigit(s[nHash + 1 < s.Length ? nHash + 1 : nHash]) || s[nHash + 1 < s.Length ? nHash + 1 : nHash] == '-' ? TokenType.Integer : TokenType.Identifier;
                    if (type == TokenType.Integer && (stPrefix == "REAL" || stPrefix == "LREAL" || s.IndexOf('.', nHash, i - nHash) >= 0))
                        type = TokenType.Real;
                    break;
            }
            return Make(lx, i, type, type == TokenType.Integer ? TokenType.IntConstant : type == TokenType.Real ? TokenType.RealConstant : TokenType.Identifier);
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
