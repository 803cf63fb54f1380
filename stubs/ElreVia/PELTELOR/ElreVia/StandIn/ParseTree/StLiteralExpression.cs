// Stand-in of the host (IDE core): a literal of the stand-in's structured text parse tree; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>A literal: a number (with its base), a real, a string, a boolean or a time; its type class as written (e.g. INT#5: INT).</summary>
    internal class StLiteralExpression : StExpression, _ILiteralExpression, ILiteralExpression
    {
        public StLiteralExpression(StSource source, int nOffset, int nLength, TypeClass constantType, ILiteralValue value, int nBase, bool bNegative)
            : base(source, nOffset, nLength)
        {
            ConstantType = constantType;
            LiteralValue = value;
            Base = nBase;
            Negative = bNegative;
        }

        public TypeClass ConstantType { get; }

        public ILiteralValue LiteralValue { get; }

        public int Base { get; }

        public bool Negative { get; }

        public long LongValue
        {
            get { return LiteralValue.KindOf == KindOfLiteral.LT_UNSIGNED_INT ? (long)LiteralValue.UnsignedLong : LiteralValue.SignedLong; }
        }

        public ulong ULongValue
        {
            get { return LiteralValue.KindOf == KindOfLiteral.LT_UNSIGNED_INT ? LiteralValue.UnsignedLong : (ulong)LiteralValue.SignedLong; }
        }

        public double RealValue
        {
            get { return LiteralValue.Float; }
        }

        public string StringValue
        {
            get { return LiteralValue.String; }
        }

        public override ILiteralValue Literal(IScope scope)
        {
            return LiteralValue;
        }

        public override bool IsLiteral
        {
            get { return true; }
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_ILiteralExpression)this);
        }
    }
}
