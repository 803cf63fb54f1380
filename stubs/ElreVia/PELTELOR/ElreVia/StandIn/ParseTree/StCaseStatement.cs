// Stand-in of the host (IDE core): cASE selector OF cases [ELSE statements] END_CASE of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>CASE selector OF cases [ELSE statements] END_CASE.</summary>
    internal class StCaseStatement : StStatement, _ICaseStatement, ICaseStatement
    {
        public StCaseStatement(StSource source, int nOffset, int nLength, _IExpression p_Switch, IList<_ICase> p_Cases, _IStatement p_Else)
            : base(source, nOffset, nLength)
        {
            _Switch = p_Switch;
            _Cases = p_Cases;
            _Else = p_Else;
        }

        public _IExpression _Switch { get; }

        public IList<_ICase> _Cases { get; }

        public _IStatement _Else { get; }

        public IStatement Else
        {
            get { return _Else; }
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_ICaseStatement)this);
        }
    

        IExpression ICaseStatement.Switch
        {
            get { return _Switch; }
        }

        ICase[] ICaseStatement.Cases
        {
            get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<ICase>(_Cases)); }
        }
    }
}
