// Stand-in of the host (IDE core): cONTINUE of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>CONTINUE.</summary>
    internal class StContinueStatement : StStatement, _IContinueStatement, IContinueStatement
    {
        public StContinueStatement(StSource source, int nOffset, int nLength)
            : base(source, nOffset, nLength)
        {
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IContinueStatement)this);
        }
    }
}
