// Stand-in of the host (IDE core): a component access (left.right) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>A component access (left.right).</summary>
    internal class StCompoAccessExpression : StExpression, _ICompoAccessExpression, ICompoAccessExpression
    {
        public StCompoAccessExpression(StSource source, int nOffset, int nLength, _IExpression p_Left, _IExpression p_Right)
            : base(source, nOffset, nLength)
        {
            _Left = p_Left;
            _Right = p_Right;
        }

        public _IExpression _Left { get; }

        public _IExpression _Right { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_ICompoAccessExpression)this);
        }
    

        IExpression ICompoAccessExpression.Left
        {
            get { return _Left; }
        }

        IExpression ICompoAccessExpression.Right
        {
            get { return _Right; }
        }
    }
}
