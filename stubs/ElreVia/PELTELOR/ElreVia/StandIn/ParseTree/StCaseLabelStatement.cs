// Stand-in of the host (IDE core): the labels of a case (values and ranges before the colon) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>The labels of a case (values and ranges before the colon).</summary>
    internal class StCaseLabelStatement : StStatement, _ICaseLabelStatement, ICaseLabelStatement
    {
        public StCaseLabelStatement(StSource source, int nOffset, int nLength, IList<_IExpression> p_cases)
            : base(source, nOffset, nLength)
        {
            _cases = p_cases;
        }

        public IList<_IExpression> _cases { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_ICaseLabelStatement)this);
        }
    

        IExpression[] ICaseLabelStatement.cases
        {
            get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<IExpression>(_cases)); }
        }
    }
}
