// Stand-in of the host (IDE core): a statement of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>A statement of the parse tree.</summary>
    internal abstract class StStatement : StNode, _IStatement
    {
        protected StStatement(StSource source, int nOffset, int nLength)
            : base(source, nOffset, nLength)
        {
        }
    }
}
