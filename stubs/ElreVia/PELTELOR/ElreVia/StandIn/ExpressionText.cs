// Stand-in of the host (IDE core) type ExpressionText: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// Writes an expression tree back as structured text, every operation in parentheses. A caller
    /// may give the text of chosen nodes itself (e.g. a value in place of a variable).
    /// </summary>
    internal static class ExpressionText
    {
        /// <param name="leaf">Gives the text of a node, or null to write the node as usual; may be null.</param>
        public static string Write(IExpression expression, Func<IExpression, string> leaf)
        {
            string stText = leaf == null ? null : leaf(expression);
            if (stText != null)
                return stText;
            if (expression is IOperatorExpression op)
            {
                string stOperator = Symbol(op.Code);
                if (op.Operands.Length == 1)
                    return "(" + stOperator + (char.IsLetter(stOperator[0]) ? " " : "") + Write(op.Operands[0], leaf) + ")";
                return "(" + string.Join(" " + stOperator + " ", op.Operands.Select(o => Write(o, leaf))) + ")";
            }
            if (expression is IConversionExpression conv)
                return TypeNames.Name(conv.From) + "_TO_" + TypeNames.Name(conv.To) + "(" + Write(conv.Exp, leaf) + ")";
            if (expression is ICallExpression call)
                return call.Callee + "(" + string.Join(", ", call.InputAssigns.Select(a => Write(a.RValue, leaf))) + ")";
            if (expression is IIndexAccessExpression index)
                return Write(index.Var, leaf) + "[" + string.Join(", ", index.Accesses.Select(a => Write(a, leaf))) + "]";
            if (expression is ICompoAccessExpression compo)
                return Write(compo.Left, leaf) + "." + compo.Right;
            return expression.ToString();
        }

        public static string Symbol(Operator code)
        {
            switch (code)
            {
                case Operator.Plus: return "+";
                case Operator.Minus: case Operator.Negate: return "-";
                case Operator.Times: return "*";
                case Operator.Divide: return "/";
                case Operator.Mod: return "MOD";
                case Operator.Equal: return "=";
                case Operator.NotEqual: return "<>";
                case Operator.Less: return "<";
                case Operator.Greater: return ">";
                case Operator.LessEqual: return "<=";
                case Operator.GreaterEqual: return ">=";
                case Operator.And: return "AND";
                case Operator.Or: return "OR";
                case Operator.Xor: return "XOR";
                case Operator.Not: return "NOT";
                default: throw new ArgumentException("No structured text operator: " + code, "code");
            }
        }

        /// <summary>A value as a structured text literal (strings quoted, negative numbers in parentheses).</summary>
        public static string Literal(object value, bool bWide)
        {
            string stText;
            if (value is bool b)
                return b ? "TRUE" : "FALSE";
            if (value is string s)
            {
                char quote = bWide ? '"' : '\'';
                return quote + s.Replace("$", "$$").Replace(quote.ToString(), "$" + quote) + quote;
            }
            if (value is float || value is double)
            {
                stText = Convert.ToDouble(value, CultureInfo.InvariantCulture).ToString("R", CultureInfo.InvariantCulture);
                if (stText.IndexOf('.') < 0)
                {
                    int nExponent = stText.IndexOfAny(new[] { 'E', 'e' });
                    stText = nExponent < 0 ? stText + ".0" : stText.Insert(nExponent, ".0");
                }
            }
            else
            {
                stText = Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            return stText.StartsWith("-") ? "(" + stText + ")" : stText;
        }
    }
}
