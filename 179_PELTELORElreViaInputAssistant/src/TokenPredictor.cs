namespace PELTELOR.ElreVia.InputAssistant
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using PELTELOR.ElreVia.Core.LanguageModel;

    class TokenPredictorUtils
    {
        /// <summary>
        /// The scanner is positioned at the token and then reads it, so the next GetNext returns
        /// the token after it.
        /// </summary>
        public static void SetScannerToPositionAfterToken(IScanner scanner, IToken token)
        {
            scanner.SetPosition(token);
            // Move scanner forward to the next token
            IToken bracketToken;
            scanner.GetNext(out bracketToken);
        }
    }
    /// <summary>
    /// Represents the an operator that is awaited
    /// in the parse process. Returns all keywords
    /// that have the same spelling as this operator.
    /// </summary>
    class ExpectedOperator : ITerminal, IInputAssistantItemProvider
    {
        Operator _op;
        private string _tokenText = null;
        /// <summary>
        /// Instances compare by operator, so parse states built from separate rule objects still
        /// compare equal.
        /// </summary>
        public ExpectedOperator(Operator op)
        {
            this._op = op;
        }

        /// <summary>
        /// The operator's spelling is cached on the first call. GetItems depends on it.
        /// </summary>
        bool ITerminal.Matches(IToken token, IScanner scanner)
        {
            if (_tokenText == null)
            {
                _tokenText = scanner.GetOperatorText(_op);
            }
            return token.Type == TokenType.Operator && scanner.GetOperator(token) == _op;

        }

        public string Name
        {
            get { return _op.ToString(); }
        }

        public override string ToString()
        {
            return Name;
        }

        public override bool Equals(object obj)
        {

            ExpectedOperator expected = obj as ExpectedOperator;
            if (expected == null)
            {
                return false;
            }
            return expected._op == this._op;
        }

        public override int GetHashCode()
        {
            return _op.GetHashCode();
        }

        /// <summary>
        /// If Matches never ran, _tokenText is null and no keyword is returned.
        /// </summary>
        public IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
        {
            IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
            builder.Categories = new IInputAssistantCategory[] { new DeclarationKeywordsInputAssistantCategory(), new STImplementationKeywordsInputAssistantCategory() };
            IInputAssistantItem[] items = builder.GetItems("", projectHandle, objectGuid);

            // filter for fitting keywords
            IEnumerable<IInputAssistantItem> matchingItems = items.Where((IInputAssistantItem item) => item.Name.Equals(_tokenText, StringComparison.InvariantCultureIgnoreCase));
            return matchingItems;
        }
    }

    /// <summary>
    /// Represents a generic terminal that does not
    /// take part in the type system. 
    /// </summary>
    abstract class AbstractGenericTerminal : ITerminal, IInputAssistantItemProvider
    {
        public abstract bool Matches(IToken token, IScanner scanner);

        public abstract IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid);

        public override string  ToString()
        {
 	        return Name;
        }

        public virtual string Name
        {
            get { return this.GetType().Name; }
        }

        public override int GetHashCode()
        {
            return this.GetType().GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return obj != null && this.GetType() == obj.GetType();
        }
    }

    /// <summary>
    /// Represents an expected literal terminal
    /// in the parse process.
    /// 
    /// Only used in the expression context.
    /// </summary>
    class ExpectedLiteral : AbstractGenericTerminal
    {
       /// <summary>
       /// Any literal token type matches. GetItems offers nothing, so a literal position adds no
       /// entries.
       /// </summary>
       public override bool Matches(IToken token, IScanner scanner)
        {
            return token.Type == TokenType.BitString ||
                    token.Type == TokenType.StandardDate ||
                    token.Type == TokenType.StandardDateAndTime ||
                    token.Type == TokenType.StandardTimeOfDay ||
                    token.Type == TokenType.String ||
                    token.Type == TokenType.Time ||
                    token.Type == TokenType.SimpleDecimalNumber ||
                    token.Type == TokenType.Based10Number ||
                    token.Type == TokenType.Based16Number ||
                    token.Type == TokenType.Bool ||
                    token.Type == TokenType.WString;
        }

        public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
        {
            return new IInputAssistantItem[] { };
        }
    }

    /// <summary>
    /// Represents an expected (untyped) operator
    /// in the expression context.The parser cannot find
    /// out whether this is some kind of unary, arithmetic
    /// or boolean operator, because we have no information
    /// about the types in recursive grammars.
    /// 
    /// This is only used as a fallback.
    /// </summary>
    class ExpectedGenericOperator : AbstractGenericTerminal
    {
        private static Operator[] OPERATORS;
        /// <summary>
        /// The operator set is read once from the first scanner and shared by all instances.
        /// Identifiers always match.
        /// </summary>
        public override bool Matches(IToken token, IScanner scanner)
        {
            // this is only called when literals and identifiers are not expected
            if (OPERATORS == null)
            {
                OPERATORS = scanner.GetOperators(Core.LanguageModel.IECLanguage.INSTRUCTION_LIST);
            }
            return token.Type == TokenType.Identifier ||
                    token.Type == TokenType.Operator && OPERATORS.Contains(scanner.GetOperator(token));
        }

        public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
        {
            IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
            builder.Categories = new IInputAssistantCategory[] { new DeclarationKeywordsInputAssistantCategory(), new STImplementationKeywordsInputAssistantCategory() };
            IInputAssistantItem[] items = builder.GetItems("", projectHandle, objectGuid);
            return items;
        }
    }

    /// <summary>
    /// Represents an expected (untyped) type
    /// in a declaration or implementation.
    /// 
    /// CommonLib.DeclarationPart uses grammar productions 
    /// where ExpectedIdentifier will not work correctly. Those
    /// are based on themselves with nullable tokens in between.
    /// This is used as a prefetched fallback.
    /// </summary>
    class ExpectedType : AbstractGenericTerminal
    {
        private static Operator[] TYPES;
        /// <summary>
        /// Identifiers match as user-defined types. Operator tokens match only if they are among
        /// the scanner's data type keywords, which are cached statically on first use.
        /// </summary>
        public override bool Matches(IToken token, IScanner scanner)
        {
            if (TYPES == null)
            {
                TYPES = scanner.GetDataTypes();
            }
            return token.Type == TokenType.Identifier ||
                    token.Type == TokenType.Operator && TYPES.Contains(scanner.GetOperator(token));
        }

        public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
        {
            IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
            builder.Categories = new IInputAssistantCategory[] { new StandardTypesInputAssistantCategory(), new StructuredTypesInputAssistantCategory() };
            IInputAssistantItem[] items = builder.GetItems("", projectHandle, objectGuid);
            return items;
        }
    }

    /// <summary>
    /// Represents an expected direct variable address
    /// (e.g. %IX0.0) in a VAR AT declaration. Not yet
    /// supported.
    /// </summary>
    class ExpectedDirectVar : AbstractGenericTerminal
    {
        public override bool Matches(IToken token, IScanner scanner)
        {
            return token.Type == TokenType.DirectVariableIncomplete || token.Type == TokenType.DirectVariable;
        }

        public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
        {
            return new IInputAssistantItem[] { };
        }
    }

    /// <summary>
    /// Represents an expected namespace qualifier (xx#)
    /// in an identifier.
    /// </summary>
    class ExpectedNamespace : AbstractGenericTerminal
    {
        /// <summary>
        /// The scanner is shared with the parse, so its position is restored before returning.
        /// </summary>
        public override bool Matches(IToken token, IScanner scanner)
        {
            if (token.Type != TokenType.Identifier)
            {
                return false;
            }

            IToken orgCurrent = scanner.CurrentToken;
            TokenPredictorUtils.SetScannerToPositionAfterToken(scanner, token);
            int offsetBeforeScan = scanner.SourceOffset;
            IToken nextToken;
            TokenType tokenAfterIdentifier = scanner.GetNext(out nextToken);

            bool result;
            // At end of text, the match succeeds only if the character just before the offset is
            // not blank. The identifier then ends the text, and a "#" may still follow.
            if (tokenAfterIdentifier == TokenType.EndOfStream)
            {
                bool isBlank = string.IsNullOrWhiteSpace(new StringBuilder(scanner.ToString(), scanner.SourceOffset - 1, 1,1).ToString());
                result = !isBlank;
            }
            else
            {
                bool isHash = tokenAfterIdentifier == TokenType.Operator && scanner.GetOperator(nextToken) == Operator.Hash;
                // The offset must grow by exactly one, so the one-character "#" has to follow with
                // no gap. "ab#" matches; "ab #" does not.
                result = isHash && scanner.SourceOffset == offsetBeforeScan +1;
            }
            TokenPredictorUtils.SetScannerToPositionAfterToken(scanner, orgCurrent);
            return result;
        }

        public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
        {
            return new IInputAssistantItem[] { };
        }
    }

    /// <summary>
    /// Represents an expected identifier is a given list of
    /// categories. 
    /// Boolean operators have a different set of keywords from
    /// arithmetic assignment statements.
    /// To prevent the user from being offered ST keywords within declarations
    /// or vice versa, 
    /// we pass the kind of environment (i.e. which object this expression is
    /// printed to) in the Name variable to distinguish and identify them across
    /// parser state sets.
    /// </summary>
    class ExpectedIdentifierType : AbstractGenericTerminal
    {
        private IEnumerable<IInputAssistantCategory> _categories;

        public ExpectedIdentifierType(params IInputAssistantCategory[] categories)
        {
            _categories = categories;
        }

        public override bool Matches(IToken token, IScanner scanner)
        {
            return token.Type == TokenType.Identifier;
        }

        /// <summary>
        /// Equality requires the same categories in the same order.
        /// </summary>
        public override bool Equals(object obj)
        {
            ExpectedIdentifierType expectedIdentifier = obj as ExpectedIdentifierType;
            if (expectedIdentifier == null)
            {
                return false;
            }
            else
            {
                return expectedIdentifier._categories.SequenceEqual(this._categories);
            }
        }

        /// <summary>
        /// This is consistent with Equals, because equal sequences have equal counts.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode() ^ _categories.Count();
        }

        public override IEnumerable<IInputAssistantItem> GetItems(int projectHandle, Guid objectGuid)
        {
            IIntelliSenseBuilder builder = APEnvironment.CreateIntelliSenseBuilder();
            builder.Categories = _categories.ToArray();
            IInputAssistantItem[] items = builder.GetItems("", projectHandle, objectGuid);
            return items;
        }

        /// <summary>
        /// Names are joined with ", ", e.g. "A, B", which keeps differently scoped identifiers
        /// apart in debug output.
        /// </summary>
        public override string Name
        {
            get
            {
                return String.Join(", ", from c in _categories select c.Name);
            }
        }
    }
}
