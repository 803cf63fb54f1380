// Stand-in of the host (IDE core): a dereference (pointer^) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>A dereference (pointer^).</summary>
    internal class StDeRefAccessExpression : StExpression, _IDeRefAccessExpression, IDeRefAccessExpression
    {
        public StDeRefAccessExpression(StSource source, int nOffset, int nLength, _IExpression p_Base)
            : base(source, nOffset, nLength)
        {
            _Base = p_Base;
        }

        public _IExpression _Base { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IDeRefAccessExpression)this);
        }
    

        IExpression IDeRefAccessExpression.Base
        {
            get { return _Base; }
        }
    }
}
