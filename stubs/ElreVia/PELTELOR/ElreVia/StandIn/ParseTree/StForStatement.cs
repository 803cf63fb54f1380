// Stand-in of the host (IDE core): fOR counter := start TO bound [BY step] DO statements END_FOR; the counter's start is the assignment of the stand-in's structured text parse tree; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>FOR counter := start TO bound [BY step] DO statements END_FOR; the counter's start is the assignment.</summary>
    internal class StForStatement : StStatement, _IForStatement, IForStatement
    {
        public StForStatement(StSource source, int nOffset, int nLength, _IExpression p_Counter, _IExpression p_CounterStart, _IExpression p_UpperBound, _IExpression p_By, _IStatement p_Controlled)
            : base(source, nOffset, nLength)
        {
            _Counter = p_Counter;
            _CounterStart = p_CounterStart;
            _UpperBound = p_UpperBound;
            _By = p_By;
            _Controlled = p_Controlled;
        }

        public _IExpression _Counter { get; }

        public _IExpression _CounterStart { get; }

        public _IExpression _UpperBound { get; }

        public _IExpression _By { get; }

        public _IStatement _Controlled { get; }

        public IExpression By
        {
            get { return _By; }
        }

        /// <summary>A FOR loop of structured text has no extra condition.</summary>
        public _IExpression _Condition
        {
            get { return null; }
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_IForStatement)this);
        }
    

        /// <summary>The assignment of the start value to the counter.</summary>
        IExpression IForStatement.CounterStart
        {
            get { return _CounterStart; }
        }

        IExpression IForStatement.UpperBound
        {
            get { return _UpperBound; }
        }

        /// <summary>The stand-in builds no end condition of its own: the bound the counter is compared with.</summary>
        IExpression IForStatement.Condition
        {
            get { return _UpperBound; }
        }

        /// <summary>The stand-in builds no increment of its own: the counter it steps.</summary>
        IExpression IForStatement.Counter
        {
            get { return _Counter; }
        }

        IStatement IForStatement.Controlled
        {
            get { return _Controlled; }
        }
    }
}
