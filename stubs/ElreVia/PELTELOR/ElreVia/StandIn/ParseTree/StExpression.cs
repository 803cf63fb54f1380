// Stand-in of the host (IDE core): an expression of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>An expression of the parse tree (untyped: the stand-in does not typify).</summary>
    internal abstract class StExpression : StNode, _IExpression
    {
        protected StExpression(StSource source, int nOffset, int nLength)
            : base(source, nOffset, nLength)
        {
        }

        public ICompiledType Type { get; internal set; }
    }
}
