// Stand-in of the host (IDE core): a pragma ({...}); the parse tree of a POU starts with the marker pragma ST_IMPLEMENTATION of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>A pragma ({...}); the parse tree of a POU starts with the marker pragma ST_IMPLEMENTATION.</summary>
    internal class StPragmaStatement : StStatement, _IPragmaStatement, IPragmaStatement
    {
        public StPragmaStatement(StSource source, int nOffset, int nLength, string pText)
            : base(source, nOffset, nLength)
        {
            Text = pText;
        }

        public string Text { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IPragmaStatement)this);
        }
    }
}
