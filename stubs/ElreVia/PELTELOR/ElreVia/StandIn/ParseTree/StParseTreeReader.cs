// Stand-in of the host (IDE core): the reader of structured text into the stand-in's parse tree; not the real host.
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>
    /// A plain recursive-descent reader of structured text statements: assignments, calls, IF, CASE, FOR, WHILE,
    /// REPEAT, EXIT, CONTINUE, RETURN, JMP, jump labels and empty statements; expressions with the operators of the language, component
    /// and index accesses, dereferences, calls with positional, input and output arguments, and literals. The tree of
    /// a POU starts with the marker pragma ST_IMPLEMENTATION (as the host's does). A statement it cannot read becomes an
    /// error statement up to the next semicolon. Names are resolved to the precompiled variables they stand for by the
    /// function given (signature id and variable id, -1 when none).
    /// </summary>
    internal class StParseTreeReader
    {
        static readonly string[] s_blockEnds = { "END_IF", "ELSE", "ELSIF", "END_CASE", "END_FOR", "END_WHILE", "UNTIL", "END_REPEAT" };

        static readonly Dictionary<string, Operator>[] s_binaryLevels =
        {
            new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "OR", Operator.Or }, { "OR_ELSE", Operator.OrElse } },
            new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "XOR", Operator.Xor } },
            new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "AND", Operator.And }, { "&", Operator.And }, { "AND_THEN", Operator.AndThen } },
            new Dictionary<string, Operator> { { "=", Operator.Equal }, { "<>", Operator.NotEqual } },
            new Dictionary<string, Operator> { { "<", Operator.Less }, { ">", Operator.Greater }, { "<=", Operator.LessEqual }, { ">=", Operator.GreaterEqual } },
            new Dictionary<string, Operator> { { "+", Operator.Plus }, { "-", Operator.Minus } },
            new Dictionary<string, Operator>(StringComparer.OrdinalIgnoreCase) { { "*", Operator.Times }, { "/", Operator.Divide }, { "MOD", Operator.Mod } },
            new Dictionary<string, Operator> { { "**", Operator.Expt } },
        };

        readonly StSource _source;
        readonly Func<string, Tuple<int, int>> _resolve;
        readonly List<SourceToken> _tokens;
        int _i;

        StParseTreeReader(StSource source, Func<string, Tuple<int, int>> resolve)
        {
            _source = source;
            _resolve = resolve;
            _tokens = SourceToken.Read(source.Text, false);
        }

        /// <summary>The parse tree of the structured text: the marker pragma, then the statements.</summary>
        public static StSequenceStatement Read(StSource source, Func<string, Tuple<int, int>> resolve)
        {
            var reader = new StParseTreeReader(source, resolve);
            var statements = new List<_IStatement> { new StPragmaStatement(null, -1, 0, "ST_IMPLEMENTATION") };
            while (!reader.AtEnd)
                statements.Add(reader.Statement());
            return new StSequenceStatement(source, 0, source.Text.Length, statements);
        }

        bool AtEnd
        {
            get { return _i >= _tokens.Count; }
        }

        SourceToken Current
        {
            get { return _i < _tokens.Count ? _tokens[_i] : new SourceToken { Offset = _source.Text.Length, Text = string.Empty, Type = TokenType.Eof }; }
        }

        SourceToken Peek(int n)
        {
            return _i + n < _tokens.Count ? _tokens[_i + n] : new SourceToken { Offset = _source.Text.Length, Text = string.Empty, Type = TokenType.Eof };
        }

        bool Is(string stText)
        {
            return !AtEnd && Current.Is(stText);
        }

        /// <summary>Reads the token when it is the text; else throws (the statement becomes an error statement).</summary>
        SourceToken Expect(string stText)
        {
            if (!Is(stText))
                throw new FormatException(string.Format("'{0}' expected at offset {1}.", stText, Current.Offset));
            return _tokens[_i++];
        }

        int EndOfPrevious
        {
            get { return _i == 0 ? 0 : _tokens[_i - 1].Offset + _tokens[_i - 1].Text.Length; }
        }

        #region Statements

        _IStatement Statement()
        {
            int nStart = _i;
            try
            {
                _IStatement statement = StatementOrThrow();
                if (Is(";"))
                {
                    // the statement ends with its semicolon (its position covers it)
                    _i++;
                    var node = (StNode)statement;
                    node.Length = EndOfPrevious - node.Offset;
                }
                return statement;
            }
            catch (FormatException)
            {
                // not read: an error statement up to the next semicolon (or block end)
                _i = nStart;
                int nOffset = Current.Offset;
                while (!AtEnd && !Is(";") && !IsBlockEnd())
                    _i++;
                if (_i == nStart && !AtEnd)
                    _i++;
                var error = new StErrorStatement(_source, nOffset, EndOfPrevious - nOffset);
                if (Is(";"))
                    _i++;
                return error;
            }
        }

        bool IsBlockEnd()
        {
            foreach (string stEnd in s_blockEnds)
                if (Is(stEnd))
                    return true;
            return false;
        }

        _IStatement StatementOrThrow()
        {
            SourceToken start = Current;
            if (Is(";"))
                return new StEmptyStatement(_source, start.Offset, 1);
            if (Is("IF"))
                return If();
            if (Is("CASE"))
                return Case();
            if (Is("FOR"))
                return For();
            if (Is("WHILE"))
            {
                _i++;
                _IExpression condition = Expression();
                Expect("DO");
                _IStatement body = Sequence(_ => Is("END_WHILE"));
                Expect("END_WHILE");
                return new StWhileStatement(_source, start.Offset, EndOfPrevious - start.Offset, condition, body);
            }
            if (Is("REPEAT"))
            {
                _i++;
                _IStatement body = Sequence(_ => Is("UNTIL"));
                Expect("UNTIL");
                _IExpression condition = Expression();
                Expect("END_REPEAT");
                return new StRepeatStatement(_source, start.Offset, EndOfPrevious - start.Offset, condition, body);
            }
            if (Is("EXIT"))
            {
                _i++;
                return new StExitStatement(_source, start.Offset, EndOfPrevious - start.Offset);
            }
            if (Is("CONTINUE"))
            {
                _i++;
                return new StContinueStatement(_source, start.Offset, EndOfPrevious - start.Offset);
            }
            if (Is("RETURN"))
            {
                _i++;
                return new StReturnStatement(_source, start.Offset, EndOfPrevious - start.Offset);
            }
            if (Is("JMP"))
            {
                _i++;
                if (Current.Type != TokenType.Identifier)
                    throw new FormatException(string.Format("Label expected at offset {0}.", Current.Offset));
                string stLabel = _tokens[_i++].Text;
                return new StJumpStatement(_source, start.Offset, EndOfPrevious - start.Offset, stLabel);
            }
            if (start.Type == TokenType.Identifier && Peek(1).Is(":"))
            {
                // a jump label: the statement it marks follows as a statement of its own
                _i += 2;
                return new StLabelStatement(_source, start.Offset, EndOfPrevious - start.Offset, start.Text);
            }
            _IExpression expression = Expression();
            if (Is(":="))
            {
                _i++;
                _IExpression value = Expression();
                expression = new StAssignmentExpression(_source, start.Offset, EndOfPrevious - start.Offset, AssignmentKind.Assign, expression, value);
            }
            if (!Is(";") && !AtEnd && !IsBlockEnd())
                throw new FormatException(string.Format("';' expected at offset {0}.", Current.Offset));
            return new StExpressionStatement(_source, start.Offset, EndOfPrevious - start.Offset, expression);
        }

        /// <summary>Statements until the end the caller looks for (the end is not read).</summary>
        StSequenceStatement Sequence(Func<object, bool> atEnd)
        {
            int nOffset = Current.Offset;
            var statements = new List<_IStatement>();
            while (!AtEnd && !atEnd(null))
                statements.Add(Statement());
            return new StSequenceStatement(_source, nOffset, Math.Max(0, EndOfPrevious - nOffset), statements);
        }

        _IStatement If()
        {
            SourceToken start = Expect("IF");
            _IExpression condition = Expression();
            Expect("THEN");
            _IStatement then = Sequence(_ => Is("ELSIF") || Is("ELSE") || Is("END_IF"));
            var elseIfs = new List<_IElseIf>();
            while (Is("ELSIF"))
            {
                _i++;
                _IExpression elseIfCondition = Expression();
                Expect("THEN");
                elseIfs.Add(new StElseIf(elseIfCondition, Sequence(_ => Is("ELSIF") || Is("ELSE") || Is("END_IF"))));
            }
            _IStatement otherwise = null;
            if (Is("ELSE"))
            {
                _i++;
                otherwise = Sequence(_ => Is("END_IF"));
            }
            Expect("END_IF");
            return new StIfStatement(_source, start.Offset, EndOfPrevious - start.Offset, condition, then, elseIfs, otherwise);
        }

        _IStatement Case()
        {
            SourceToken start = Expect("CASE");
            _IExpression selector = Expression();
            Expect("OF");
            var cases = new List<_ICase>();
            _IStatement otherwise = null;
            while (!AtEnd && !Is("END_CASE"))
            {
                if (Is("ELSE"))
                {
                    _i++;
                    otherwise = Sequence(_ => Is("END_CASE"));
                    break;
                }
                int nLabelOffset = Current.Offset;
                var labels = new List<_IExpression>();
                do
                {
                    if (Is(","))
                        _i++;
                    _IExpression low = Expression();
                    if (Is(".."))
                    {
                        _i++;
                        _IExpression high = Expression();
                        low = new StCaseRangeExpression(_source, ((StNode)low).Offset, EndOfPrevious - ((StNode)low).Offset, low, high);
                    }
                    labels.Add(low);
                }
                while (Is(","));
                var label = new StCaseLabelStatement(_source, nLabelOffset, EndOfPrevious - nLabelOffset, labels);
                Expect(":");
                cases.Add(new StCase(label, Sequence(_ => Is("END_CASE") || Is("ELSE") || IsCaseLabel())));
            }
            Expect("END_CASE");
            return new StCaseStatement(_source, start.Offset, EndOfPrevious - start.Offset, selector, cases, otherwise);
        }

        /// <summary>Whether the next tokens are the labels of a case (values, ranges and commas before a colon).</summary>
        bool IsCaseLabel()
        {
            for (int n = 0; _i + n < _tokens.Count; n++)
            {
                SourceToken token = _tokens[_i + n];
                if (token.Is(":"))
                    return n > 0;
                bool bValue = token.Type == TokenType.Integer || token.Type == TokenType.Identifier || token.Is(",") || token.Is("..") || token.Is("-") || token.Is(".");
                if (!bValue)
                    return false;
            }
            return false;
        }

        _IStatement For()
        {
            SourceToken start = Expect("FOR");
            _IExpression counter = Primary();
            int nAssignOffset = ((StNode)counter).Offset;
            Expect(":=");
            _IExpression first = Expression();
            var counterStart = new StAssignmentExpression(_source, nAssignOffset, EndOfPrevious - nAssignOffset, AssignmentKind.Assign, counter, first);
            Expect("TO");
            _IExpression bound = Expression();
            _IExpression step = null;
            if (Is("BY"))
            {
                _i++;
                step = Expression();
            }
            Expect("DO");
            _IStatement body = Sequence(_ => Is("END_FOR"));
            Expect("END_FOR");
            return new StForStatement(_source, start.Offset, EndOfPrevious - start.Offset, counter, counterStart, bound, step, body);
        }

        #endregion

        #region Expressions

        _IExpression Expression()
        {
            return Binary(0);
        }

        _IExpression Binary(int nLevel)
        {
            if (nLevel >= s_binaryLevels.Length)
                return Unary();
            int nOffset = Current.Offset;
            _IExpression left = Binary(nLevel + 1);
            Operator op;
            while (!AtEnd && s_binaryLevels[nLevel].TryGetValue(Current.Text, out op))
            {
                _i++;
                _IExpression right = Binary(nLevel + 1);
                left = new StOperatorExpression(_source, nOffset, EndOfPrevious - nOffset, op, new List<_IExpression> { left, right });
            }
            return left;
        }

        _IExpression Unary()
        {
            SourceToken start = Current;
            if (Is("NOT") || Is("-"))
            {
                bool bNot = Is("NOT");
                _i++;
                _IExpression operand = Unary();
                // a negative number is a literal of its own
                var literal = operand as StLiteralExpression;
                if (!bNot && literal != null && literal.LiteralValue.KindOf != KindOfLiteral.LT_STRING && literal.LiteralValue.KindOf != KindOfLiteral.LT_BOOL)
                    return Number(start.Offset, EndOfPrevious - start.Offset, _source.Text.Substring(literal.Offset, literal.Length), true);
                return new StOperatorExpression(_source, start.Offset, EndOfPrevious - start.Offset, bNot ? Operator.Not : Operator.Neg, new List<_IExpression> { operand });
            }
            return Postfix(Primary());
        }

        _IExpression Primary()
        {
            SourceToken token = Current;
            if (AtEnd)
                throw new FormatException("An operand expected at the end of the text.");
            if (Is("("))
            {
                _i++;
                _IExpression inner = Expression();
                Expect(")");
                return inner;
            }
            _i++;
            switch (token.Type)
            {
                case TokenType.Integer:
                case TokenType.Real:
                    return Number(token.Offset, token.Text.Length, token.Text, false);
                case TokenType.SingleByteString:
                case TokenType.DoubleByteString:
                    return new StLiteralExpression(_source, token.Offset, token.Text.Length, token.Type == TokenType.SingleByteString ? TypeClass.STRING : TypeClass.WSTRING,
                        LiteralValue.FromString(token.Text.Substring(1, Math.Max(0, token.Text.Length - 2))), 10, false);
                case TokenType.Boolean:
                    return new StLiteralExpression(_source, token.Offset, token.Text.Length, TypeClass.BOOL, LiteralValue.FromBool(token.Is("TRUE")), 10, false);
                case TokenType.Duration:
                case TokenType.LongDuration:
                case TokenType.Date:
                case TokenType.DateAndTime:
                case TokenType.TimeOfDay:
                    return new StLiteralExpression(_source, token.Offset, token.Text.Length, token.Type == TokenType.Duration ? TypeClass.TIME : token.Type == TokenType.LongDuration ? TypeClass.LTime
                        : token.Type == TokenType.Date ? TypeClass.DATE : token.Type == TokenType.DateAndTime ? TypeClass.DT : TypeClass.TOD, LiteralValue.FromString(token.Text), 10, false);
                case TokenType.Identifier:
                case TokenType.DirectVariableAbsolute:
                    Tuple<int, int> ids = _resolve == null ? null : _resolve(token.Text);
                    return new StVariableExpression(_source, token.Offset, token.Text.Length, token.Text, ids == null ? -1 : ids.Item1, ids == null ? -1 : ids.Item2);
                default:
                    // a key word or symbol that starts no operand
                    _i--;
                    throw new FormatException(string.Format("An operand expected at offset {0}.", token.Offset));
            }
        }

        /// <summary>An integer or real literal (with its type prefix and base: INT#16#FF), negative when asked.</summary>
        StLiteralExpression Number(int nOffset, int nLength, string stText, bool bNegative)
        {
            string stValue = stText.Replace("_", string.Empty);
            TypeClass typeClass = TypeClass.Undefined;
            int nHash = stValue.IndexOf('#');
            if (nHash > 0 && !char.IsDigit(stValue[0]))
            {
                TypeNames.TryGetClass(stValue.Substring(0, nHash), out typeClass);
                stValue = stValue.Substring(nHash + 1);
            }
            double dValue;
            if (stValue.IndexOf('.') >= 0 || ((stValue.IndexOf('E') >= 0 || stValue.IndexOf('e') >= 0) && stValue.IndexOf('#') < 0))
            {
                if (!double.TryParse(stValue, NumberStyles.Float, CultureInfo.InvariantCulture, out dValue))
                    throw new FormatException("No number: " + stText);
                return new StLiteralExpression(_source, nOffset, nLength, typeClass == TypeClass.Undefined ? TypeClass.LREAL : typeClass, LiteralValue.FromFloat(bNegative ? -dValue : dValue), 10, bNegative);
            }
            int nBase = 10;
            nHash = stValue.IndexOf('#');
            if (nHash > 0)
            {
                nBase = int.Parse(stValue.Substring(0, nHash), CultureInfo.InvariantCulture);
                stValue = stValue.Substring(nHash + 1);
            }
            ulong ulValue;
            try
            {
                ulValue = Convert.ToUInt64(stValue, nBase);
            }
            catch (Exception e) when (e is FormatException || e is ArgumentException || e is OverflowException)
            {
                throw new FormatException("No number: " + stText);
            }
            ILiteralValue value = bNegative ? (ILiteralValue)LiteralValue.FromSigned(-(long)ulValue) : ulValue > long.MaxValue ? LiteralValue.FromUnsigned(ulValue) : LiteralValue.FromSigned((long)ulValue);
            return new StLiteralExpression(_source, nOffset, nLength, typeClass == TypeClass.Undefined ? IntegerClass(ulValue) : typeClass, value, nBase, bNegative);
        }

        /// <summary>The class of an integer literal written without a type: the smallest of INT, DINT, LINT that holds it.</summary>
        static TypeClass IntegerClass(ulong ulValue)
        {
            return ulValue <= 0x7FFF ? TypeClass.INT : ulValue <= 0x7FFFFFFF ? TypeClass.DINT : TypeClass.LINT;
        }

        /// <summary>Component accesses, index accesses, dereferences and calls after an operand.</summary>
        _IExpression Postfix(_IExpression operand)
        {
            int nOffset = ((StNode)operand).Offset;
            while (!AtEnd)
            {
                if (Is("."))
                {
                    _i++;
                    _IExpression right = Primary();
                    operand = new StCompoAccessExpression(_source, nOffset, EndOfPrevious - nOffset, operand, right);
                }
                else if (Is("["))
                {
                    _i++;
                    var accesses = new List<_IExpression> { Expression() };
                    while (Is(","))
                    {
                        _i++;
                        accesses.Add(Expression());
                    }
                    Expect("]");
                    operand = new StIndexAccessExpression(_source, nOffset, EndOfPrevious - nOffset, operand, accesses);
                }
                else if (Is("^"))
                {
                    _i++;
                    operand = new StDeRefAccessExpression(_source, nOffset, EndOfPrevious - nOffset, operand);
                }
                else if (Is("("))
                {
                    _i++;
                    var parameters = new List<_IExpression>();
                    var inputs = new List<_IAssignmentExpression>();
                    var outputs = new List<_IAssignmentExpression>();
                    while (!AtEnd && !Is(")"))
                    {
                        int nArgument = Current.Offset;
                        if (Peek(0).Type == TokenType.Identifier && (Peek(1).Is(":=") || Peek(1).Is("=>")))
                        {
                            _IExpression name = Primary();
                            bool bOutput = Is("=>");
                            _i++;
                            _IExpression value = Expression();
                            var assignment = new StAssignmentExpression(_source, nArgument, EndOfPrevious - nArgument, bOutput ? AssignmentKind.Output : AssignmentKind.Assign, name, value);
                            (bOutput ? outputs : inputs).Add(assignment);
                        }
                        else
                            parameters.Add(Expression());
                        if (!Is(","))
                            break;
                        _i++;
                    }
                    Expect(")");
                    operand = new StCallExpression(_source, nOffset, EndOfPrevious - nOffset, operand, parameters, inputs, outputs);
                }
                else
                    break;
            }
            return operand;
        }

        #endregion
    }
}
