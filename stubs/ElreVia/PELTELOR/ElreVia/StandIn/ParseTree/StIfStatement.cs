// Stand-in of the host (IDE core): iF condition THEN statements {ELSIF ...} [ELSE statements] END_IF of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>IF condition THEN statements {ELSIF ...} [ELSE statements] END_IF.</summary>
    internal class StIfStatement : StStatement, _IIfStatement, IIfStatement
    {
        public StIfStatement(StSource source, int nOffset, int nLength, _IExpression p_Condition, _IStatement p_IfThen, IList<_IElseIf> p_ElseIf, _IStatement p_IfElse)
            : base(source, nOffset, nLength)
        {
            _Condition = p_Condition;
            _IfThen = p_IfThen;
            _ElseIf = p_ElseIf;
            _IfElse = p_IfElse;
        }

        public _IExpression _Condition { get; }

        public _IStatement _IfThen { get; }

        public IList<_IElseIf> _ElseIf { get; }

        public _IStatement _IfElse { get; }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IIfStatement)this);
        }
    

        IStatement IIfStatement.IfThen
        {
            get { return _IfThen; }
        }

        IElseIf[] IIfStatement.ElseIf
        {
            get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<IElseIf>(_ElseIf)); }
        }

        IStatement IIfStatement.IfElse
        {
            get { return _IfElse; }
        }
    }
}
