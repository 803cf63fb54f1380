// Stand-in of the host (IDE core): an operator and its operands (a unary operator has one) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>An operator and its operands (a unary operator has one).</summary>
    internal class StOperatorExpression : StExpression, _IOperatorExpression, IOperatorExpression
    {
        public StOperatorExpression(StSource source, int nOffset, int nLength, Operator pCode, IList<_IExpression> p_OperandsList)
            : base(source, nOffset, nLength)
        {
            Code = pCode;
            _OperandsList = p_OperandsList;
        }

        public Operator Code { get; }

        public IList<_IExpression> _OperandsList { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IOperatorExpression)this);
        }
    

        IExpression[] IOperatorExpression.Operands
        {
            get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<IExpression>(_OperandsList)); }
        }
    }
}
