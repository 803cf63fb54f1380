// Stand-in of the host (IDE core): an expression as a statement (an assignment, a call) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>An expression as a statement (an assignment, a call).</summary>
    internal class StExpressionStatement : StStatement, _IExpressionStatement, IExpressionStatement
    {
        public StExpressionStatement(StSource source, int nOffset, int nLength, _IExpression p_Expr)
            : base(source, nOffset, nLength)
        {
            _Expr = p_Expr;
        }

        public _IExpression _Expr { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IExpressionStatement)this);
        }
    

        IExpression IExpressionStatement.Expr
        {
            get { return _Expr; }
        }
    }
}
