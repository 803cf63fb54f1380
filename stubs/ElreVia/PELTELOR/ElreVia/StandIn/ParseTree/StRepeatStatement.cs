// Stand-in of the host (IDE core): rEPEAT statements UNTIL condition END_REPEAT of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>REPEAT statements UNTIL condition END_REPEAT.</summary>
    internal class StRepeatStatement : StStatement, _IRepeatStatement, IRepeatStatement
    {
        public StRepeatStatement(StSource source, int nOffset, int nLength, _IExpression p_Condition, _IStatement p_Controlled)
            : base(source, nOffset, nLength)
        {
            _Condition = p_Condition;
            _Controlled = p_Controlled;
        }

        public _IExpression _Condition { get; }

        public _IStatement _Controlled { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IRepeatStatement)this);
        }
    

        IExpression IRepeatStatement.Condition
        {
            get { return _Condition; }
        }

        IStatement IRepeatStatement.Controlled
        {
            get { return _Controlled; }
        }
    }
}
