// Stand-in of the host (IDE core): wHILE condition DO statements END_WHILE of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>WHILE condition DO statements END_WHILE.</summary>
    internal class StWhileStatement : StStatement, _IWhileStatement, IWhileStatement
    {
        public StWhileStatement(StSource source, int nOffset, int nLength, _IExpression p_Condition, _IStatement p_Controlled)
            : base(source, nOffset, nLength)
        {
            _Condition = p_Condition;
            _Controlled = p_Controlled;
        }

        public _IExpression _Condition { get; }

        public _IStatement _Controlled { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IWhileStatement)this);
        }
    

        IExpression IWhileStatement.Condition
        {
            get { return _Condition; }
        }

        IStatement IWhileStatement.Controlled
        {
            get { return _Controlled; }
        }
    }
}
