/*
 * Fills in templates: it finds each expression between a start and an end symbol, evaluates it
 * with ExpressionEvaluator, and replaces the delimited text with the result. The public properties
 * of a context object serve as the evaluator's variables. TryResolve drives the process: it loads
 * the variables, then alternates GetExpression to find the next expression with ResolveBinding to
 * substitute it, until no complete pair remains. The factory hands out resolvers with either the
 * default braces or caller-chosen symbols.
 */
using CodingSeb.ExpressionEvaluator;
using System.Reflection;
using System.Text;

namespace PelreLin.FenlaRex.Core.Utilities
{
    public class DataBindingResolverFactory : IDataBindingResolverFactory, IUtility
    {
        /// <summary>
        /// Shared factory; the constructor is protected, so outside code gets a factory only
        /// through this property or a subclass.
        /// </summary>
        public static DataBindingResolverFactory Instance => instance;

        #region Constructor

        protected DataBindingResolverFactory()
        {
        }

        #endregion

        #region Methods
        public IDataBindingResolver Create()
        {
            return new DataBindingResolver();
        }

        public IDataBindingResolver Create(string startSymbol, string endSymbol)
        {
            return new DataBindingResolver(startSymbol, endSymbol);
        }
        #endregion

        private static DataBindingResolverFactory instance = new DataBindingResolverFactory();
    }

    public class DataBindingResolver : IDataBindingResolver
    {
        #region Constructor

        public DataBindingResolver() : this(null, null)
        {

        }
        #endregion

        #region Constants
        private const string START_SYMBOL = "{";
        private const string END_SYMBOL = "}";

        #endregion

        #region Attribute

        /// <summary>
        /// Each resolver owns one evaluator, and InitializeEvaluator rebuilds its variables on
        /// every TryResolve call.
        /// </summary>
        private readonly ExpressionEvaluator _evaluator = new ExpressionEvaluator();

        #endregion

        #region Properties
        public DataBindingResolver(string startSymbol, string endSymbol)
        {
            // A null or empty symbol falls back to the brace, so both symbols are always
            // non-empty.
            StartSymbol = string.IsNullOrEmpty(startSymbol) ? START_SYMBOL : startSymbol;
            EndSymbol = string.IsNullOrEmpty(endSymbol) ? END_SYMBOL : endSymbol;
        }

        public string StartSymbol { get; private set; }

        public string EndSymbol { get; private set; }

        public int SymbolSize => StartSymbol.Length + EndSymbol.Length;

        #endregion

        #region various methods
        /// <summary>
        /// Returns the search start it was given, not the match index, or -1 when no complete pair
        /// exists. With braces and src "a{x}b": startIndex 1, endIndex 3, and 3 - 1 &gt;= 2, so the
        /// expression is the one character "x". An empty "{}" gives a distance of 1, so it returns
        /// -1, which ends the caller's scan.
        /// </summary>
        private int GetExpression(string src, int startPosition, out string expression)
        {
            expression = string.Empty;
            if (string.IsNullOrEmpty(src))
            {
                return -1;
            }
            if (startPosition >= src.Length)
            {
                return -1;
            }
            string tempSrc = src;
            int startIndex = tempSrc.IndexOf(StartSymbol, startPosition, System.StringComparison.InvariantCulture);
            // The end symbol is searched from just after the start symbol.
            int endIndex = startIndex < 0 ? -1 : tempSrc.IndexOf(EndSymbol, startIndex + StartSymbol.Length, System.StringComparison.InvariantCulture);
            if ((startIndex >= 0) && ((endIndex - startIndex) >= SymbolSize))
            {
                expression = tempSrc.Substring(startIndex + StartSymbol.Length, (endIndex - startIndex) - SymbolSize + 1);
                return startPosition;
            }
            return -1;
        }

        /// <summary>
        /// Clearing first keeps values from an earlier context from leaking into this evaluation.
        /// Each public property's current value is added under its exact name.
        /// </summary>
        private void InitializeEvaluator(object context)
        {
            _evaluator.Variables.Clear();

            PropertyInfo[] properties = context.GetType().GetProperties();

            foreach (var prop in properties)
            {
                object val = prop.GetValue(context, null);
                _evaluator.Variables.Add(prop.Name, val);
            }
        }

        /// <summary>
        /// Rebuilds the full delimited token and replaces every occurrence of it, so repeats of the
        /// same binding are all resolved in one pass.
        /// </summary>
        private string ResolveBinding(string source, string bindingTarget, string value)
        {
            StringBuilder bindingString = new StringBuilder();
            bindingString.Append(StartSymbol);
            bindingString.Append(bindingTarget);
            bindingString.Append(EndSymbol);

            return source?.Replace(bindingString.ToString(), value);
        }
        #endregion

        #region Methods
        /// <summary>
        /// Returns false with an empty result on a null context or empty src. Returns false with a
        /// partly resolved result if any evaluation throws.
        /// </summary>
        public bool TryResolve(string src, object context, out string results)
        {
            results = string.Empty;

            if (context == null)
            {
                return false;
            }

            if (string.IsNullOrEmpty(src))
            {
                return false;
            }

            InitializeEvaluator(context);

            results = src;
            int startPosition = 0;
            string expression;
            startPosition = GetExpression(results, 0, out expression);
            while (startPosition >= 0)
            {
                string exprTrimmed = expression.Trim();
                // A blank expression is not evaluated; the scan just skips its own length plus the
                // symbols.
                int defaultPos = expression.Length + SymbolSize;
                if (!string.IsNullOrEmpty(exprTrimmed))
                {
                    try
                    {
                        // A null evaluation result throws in ToString, which the catch turns into
                        // false.
                        string result = _evaluator.Evaluate(exprTrimmed).ToString();
                        // Matches the untrimmed text so the token is found exactly as written. For
                        // example, "a{1+1}b" becomes "a2b".
                        results = ResolveBinding(results, expression, result);
                        // The next search then starts at startPosition plus the result length, 0 +
                        // 1 in the example, so it begins after the inserted text rather than
                        // rescanning it.
                        defaultPos = result.Length;
                    }
                    catch
                    {
                        return false;
                    }
                }
                startPosition = GetExpression(results, startPosition + defaultPos, out expression);
            }
            return true;
        }
        #endregion
    }
}
