// Stand-in of the host (IDE core): a range of case values (low..high) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>A range of case values (low..high).</summary>
    internal class StCaseRangeExpression : StExpression, _ICaseRangeExpression, ICaseRangeExpression
    {
        public StCaseRangeExpression(StSource source, int nOffset, int nLength, _IExpression p_Low, _IExpression p_High)
            : base(source, nOffset, nLength)
        {
            _Low = p_Low;
            _High = p_High;
        }

        public _IExpression _Low { get; }

        public _IExpression _High { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_ICaseRangeExpression)this);
        }
    

        IExpression ICaseRangeExpression.Low
        {
            get { return _Low; }
        }

        IExpression ICaseRangeExpression.High
        {
            get { return _High; }
        }
    }
}
