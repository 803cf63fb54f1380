// Stand-in of the host (IDE core): rETURN (without a condition) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>RETURN (without a condition).</summary>
    internal class StReturnStatement : StStatement, _IReturnStatement, IReturnStatement
    {
        public StReturnStatement(StSource source, int nOffset, int nLength)
            : base(source, nOffset, nLength)
        {
        }

        public _IExpression _Condition
        {
            get { return null; }
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IReturnStatement)this);
        }
    

        IExpression IReturnStatement.Condition
        {
            get { return _Condition; }
        }
    }
}
