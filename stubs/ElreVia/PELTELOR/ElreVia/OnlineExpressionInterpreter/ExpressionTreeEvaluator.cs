// Stand-in of the host (IDE core) type ExpressionTreeEvaluator: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.StandIn;

namespace PELTELOR.ElreVia.OnlineExpressionInterpreter
{
    /// <summary>
    /// Turns an online expression into a constant expression: every monitored part of the tree is
    /// replaced by the current value of its watch, written as a literal; the rest (operators,
    /// conversions, calls) stays as it is, so the text can be parsed and folded to the result.
    /// </summary>
    public class ExpressionTreeEvaluator
    {
        readonly IExpression _expression;
        readonly Dictionary<object, IOnlineVarRef> _onlineVarRefs;
        readonly IOnlineVarRefProvider2 _onlineVarRefProvider;

        /// <param name="onlineVarRefs">The watches of the expression, by the key of the part they monitor.</param>
        /// <param name="onlineVarRefProvider">The provider that gave watches (may be null); its keys are used when it makes them.</param>
        public ExpressionTreeEvaluator(Guid gdOnlineApplication, IExpression expression, Dictionary<object, IOnlineVarRef> onlineVarRefs, IOnlineVarRefProvider2 onlineVarRefProvider)
        {
            _expression = expression;
            _onlineVarRefs = onlineVarRefs;
            _onlineVarRefProvider = onlineVarRefProvider;
        }

        /// <summary>The expression with the current values in place of the monitored parts (throws when a watch has no value yet).</summary>
        public string ConstantExpression
        {
            get { return ExpressionText.Write(_expression, Value); }
        }

        string Value(IExpression expression)
        {
            if (expression is ILiteralExpression)
                return expression.ToString();
            IOnlineVarRef varRef;
            if (!_onlineVarRefs.TryGetValue(KeyOf(expression), out varRef))
                return null;
            object value = varRef.Value;
            if (value == null)
                throw new OnlineExpressionException(_expression.ToString(), string.Format("No value of {0} has been read yet.", expression));
            bool bWide = expression.Type != null && expression.Type.Class == TypeClass.WSTRING;
            return ExpressionText.Literal(value, bWide);
        }

        /// <summary>The key the watches are kept under: the provider's, else the expression text in upper case.</summary>
        object KeyOf(IExpression expression)
        {
            var provider3 = _onlineVarRefProvider as IOnlineVarRefProvider3;
            return provider3 != null ? provider3.GetKeyOfExpression(expression) : expression.ToString().ToUpperInvariant();
        }
    }
}
