// Stand-in of the host (IDE core): an index access (var[i, j]) of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>An index access (var[i, j]).</summary>
    internal class StIndexAccessExpression : StExpression, _IIndexAccessExpression, IIndexAccessExpression
    {
        public StIndexAccessExpression(StSource source, int nOffset, int nLength, _IExpression p_Var, IList<_IExpression> p_Accesses)
            : base(source, nOffset, nLength)
        {
            _Var = p_Var;
            _Accesses = p_Accesses;
        }

        public _IExpression _Var { get; }

        public IList<_IExpression> _Accesses { get; }

        public int NumAccesses
        {
            get { return _Accesses.Count; }
        }

        public _IExpression GetAccess(int nIndex)
        {
            return _Accesses[nIndex];
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IIndexAccessExpression)this);
        }
    

        IExpression IIndexAccessExpression.Var
        {
            get { return _Var; }
        }

        IExpression[] IIndexAccessExpression.Accesses
        {
            get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<IExpression>(_Accesses)); }
        }
    }
}
