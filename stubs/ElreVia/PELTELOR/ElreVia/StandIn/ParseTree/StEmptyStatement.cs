// Stand-in of the host (IDE core): an empty statement (a lone semicolon) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>An empty statement (a lone semicolon).</summary>
    internal class StEmptyStatement : StStatement, _IEmptyStatement, IEmptyStatement
    {
        public StEmptyStatement(StSource source, int nOffset, int nLength)
            : base(source, nOffset, nLength)
        {
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IEmptyStatement)this);
        }
    }
}
