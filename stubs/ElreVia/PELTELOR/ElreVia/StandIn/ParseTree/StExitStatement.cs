// Stand-in of the host (IDE core): eXIT of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>EXIT.</summary>
    internal class StExitStatement : StStatement, _IExitStatement, IExitStatement
    {
        public StExitStatement(StSource source, int nOffset, int nLength)
            : base(source, nOffset, nLength)
        {
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IExitStatement)this);
        }
    }
}
