// Stand-in of the host (IDE core) type CallExpression: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A call of a function with positional inputs; calls of the string functions of the standard library fold to constants.</summary>
    internal class CallExpression : ExpressionNode, ICallExpression
    {
        public CallExpression(IExpression callee, IAssignmentExpression[] inputAssigns)
        {
            Callee = callee;
            InputAssigns = inputAssigns;
        }

        public IExpression Callee { get; }

        public IAssignmentExpression[] InputAssigns { get; }

        /// <summary>The stand-in's parser reads positional inputs only: no outputs.</summary>
        public IAssignmentExpression[] OutputAssigns
        {
            get { return new IAssignmentExpression[0]; }
        }

        public override void AcceptVisitor(IExprVisitor visitor)
        {
            visitor.visit(this);
        }

        /// <summary>The functions the stand-in compiler folds (IEC positions are 1-based).</summary>
        internal static readonly string[] StringFunctions = { "LEN", "CONCAT", "LEFT", "RIGHT", "MID", "FIND", "WLEN", "WCONCAT", "WLEFT", "WRIGHT", "WMID", "WFIND" };

        public override ILiteralValue Literal(IScope scope)
        {
            LiteralValue[] args = InputAssigns.Select(a => a.Literal(scope) as LiteralValue).ToArray();
            if (args.Any(a => a == null))
                return null;
            if (args.Length == 0 || args[0].KindOf != KindOfLiteral.LT_STRING)
                return null;
            string stName = Callee.ToString().ToUpperInvariant();
            if (stName.StartsWith("W"))
                stName = stName.Substring(1);
            string s = args[0].String;
            bool bSecondIsString = args.Length > 1 && args[1].KindOf == KindOfLiteral.LT_STRING;
            int nCount = args.Length > 1 ? (int)Math.Max(0, Math.Min(s.Length, args[1].AsSigned)) : 0;
            switch (stName)
            {
                case "LEN" when args.Length == 1:
                    return LiteralValue.FromSigned(s.Length);
                case "CONCAT" when args.Length == 2 && bSecondIsString:
                    return LiteralValue.FromString(s + args[1].String);
                case "LEFT" when args.Length == 2 && !bSecondIsString:
                    return LiteralValue.FromString(s.Substring(0, nCount));
                case "RIGHT" when args.Length == 2 && !bSecondIsString:
                    return LiteralValue.FromString(s.Substring(s.Length - nCount));
                case "MID" when args.Length == 3 && !bSecondIsString:
                    long lPosition = args[2].AsSigned;
                    if (lPosition < 1 || lPosition > s.Length)
                        return LiteralValue.FromString(string.Empty);
                    return LiteralValue.FromString(s.Substring((int)lPosition - 1, Math.Min(nCount, s.Length - (int)lPosition + 1)));
                case "FIND" when args.Length == 2 && bSecondIsString:
                    return LiteralValue.FromSigned(s.IndexOf(args[1].String, StringComparison.Ordinal) + 1);
                default:
                    return null;
            }
        }
        /// <summary>A call written in text is unconditional.</summary>
        public IExpression Condition
        {
            get { return null; }
        }

        /// <summary>The stand-in lays out no scratch space.</summary>
        public int ScratchOffset
        {
            get { return 0; }
        }
    }
}
