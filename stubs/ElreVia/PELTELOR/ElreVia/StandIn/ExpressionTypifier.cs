// Stand-in of the host (IDE core) type ExpressionTypifier: a plain replacement so the parts compile and run; not the real host.
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The typifier of the stand-in host: names (also dotted and indexed paths) get the type the
    /// compiled application declares for them, literals their own, operators one from their operand
    /// types; a name not declared or operands that do not fit the operator leave the type null.
    /// </summary>
    internal class ExpressionTypifier : IExpressionTypifier4
    {
        readonly CompiledApplication _application;

        /// <param name="application">The compiled application; null when there is none (only constants can be typed).</param>
        public ExpressionTypifier(CompiledApplication application)
        {
            _application = application;
        }

        public void TypifyExpression(IExpression expression)
        {
            TypifyExpression(expression, null);
        }

        public void TypifyExpression(IExpression expression, IPredefinedCalleeTypeProvider provider)
        {
            if (expression != null)
                Typify(expression, provider);
        }

        ICompiledType Typify(IExpression expression, IPredefinedCalleeTypeProvider provider)
        {
            ICompiledType type = null;
            switch (expression)
            {
                case ILiteralExpression literal:
                    type = new CompiledType(literal.ConstantType);
                    break;
                case IOperatorExpression op:
                    ICompiledType[] operands = op.Operands.Select(o => Typify(o, provider)).ToArray();
                    TypeClass? result = operands.Any(t => t == null) ? null : OperatorType(op.Code, operands.Select(t => t.Class).ToArray());
                    type = result.HasValue ? new CompiledType(result.Value) : null;
                    break;
                case IConversionExpression conv:
                    Typify(conv.Exp, provider);
                    type = new CompiledType(conv.To);
                    break;
                case ICallExpression call:
                    foreach (IAssignmentExpression input in call.InputAssigns)
                        Typify(input.RValue, provider);
                    type = provider == null ? null : provider.GetType(call);
                    break;
                case IIndexAccessExpression index:
                    foreach (IExpression access in index.Accesses)
                        Typify(access, provider);
                    type = Declared(index);
                    break;
                case IVariableExpression _:
                case ICompoAccessExpression _:
                    type = Declared(expression);
                    break;
            }
            if (expression is ExpressionNode node)
                node.Type = type;
            return type;
        }

        ICompiledType Declared(IExpression expression)
        {
            ApplicationVariable variable = _application == null ? null : _application.GetVariable(expression.ToString());
            if (variable == null && _application != null && expression is VariableExpression name)
            {
                // A global variable may be named without its list.
                int nSignatureId;
                variable = _application.GetVariableOfList(name.ToString(), out nSignatureId);
                if (variable != null)
                    name.SignatureId = nSignatureId;
            }
            return variable == null ? null : variable.Type;
        }

        static TypeClass? OperatorType(Operator code, TypeClass[] operands)
        {
            TypeClass a = operands[0];
            bool bNumeric = operands.All(t => TypeNames.IntegerBits(t) > 0 || TypeNames.IsFloat(t));
            bool bIntegers = operands.All(t => TypeNames.IntegerBits(t) > 0);
            bool bBools = operands.All(t => t == TypeClass.BOOL);
            switch (code)
            {
                case Operator.Negate:
                    return bNumeric ? a : (TypeClass?)null;
                case Operator.Not:
                    return bBools || bIntegers ? a : (TypeClass?)null;
                case Operator.Plus:
                case Operator.Minus:
                case Operator.Times:
                case Operator.Divide:
                    return bNumeric ? Wider(a, operands[1]) : (TypeClass?)null;
                case Operator.Mod:
                    return bIntegers ? Wider(a, operands[1]) : (TypeClass?)null;
                case Operator.And:
                case Operator.Or:
                case Operator.Xor:
                    return bBools ? TypeClass.BOOL : bIntegers ? Wider(a, operands[1]) : (TypeClass?)null;
                case Operator.Equal:
                case Operator.NotEqual:
                case Operator.Less:
                case Operator.Greater:
                case Operator.LessEqual:
                case Operator.GreaterEqual:
                    return bNumeric || bBools || (TypeNames.IsString(a) && a == operands[1]) ? TypeClass.BOOL : (TypeClass?)null;
                default:
                    return null;
            }
        }

        /// <summary>A float beats an integer (LREAL beats REAL); of two integers the one with more bits, the left one on a tie.</summary>
        static TypeClass Wider(TypeClass a, TypeClass b)
        {
            if (TypeNames.IsFloat(a) || TypeNames.IsFloat(b))
                return a == TypeClass.LREAL || b == TypeClass.LREAL ? TypeClass.LREAL : TypeClass.REAL;
            return TypeNames.IntegerBits(b) > TypeNames.IntegerBits(a) ? b : a;
        }
    }
}
