// Stand-in of the host (IDE core): an expression the parser could not read of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>An expression the parser could not read.</summary>
    internal class StErrorExpression : StExpression, _IErrorExpression, IErrorExpression
    {
        public StErrorExpression(StSource source, int nOffset, int nLength)
            : base(source, nOffset, nLength)
        {
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IErrorExpression)this);
        }
    }
}
