// Stand-in of the host (IDE core): an assignment (also an input or output of a call) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>An assignment (also an input or output of a call).</summary>
    internal class StAssignmentExpression : StExpression, _IAssignmentExpression, IAssignmentExpression
    {
        public StAssignmentExpression(StSource source, int nOffset, int nLength, AssignmentKind pKindOf, _IExpression p_LValue, _IExpression p_RValue)
            : base(source, nOffset, nLength)
        {
            KindOf = pKindOf;
            _LValue = p_LValue;
            _RValue = p_RValue;
        }

        public AssignmentKind KindOf { get; }

        public _IExpression _LValue { get; }

        public _IExpression _RValue { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IAssignmentExpression)this);
        }
    

        IExpression IAssignmentExpression.LValue
        {
            get { return _LValue; }
        }

        IExpression IAssignmentExpression.RValue
        {
            get { return _RValue; }
        }
    }
}
