// Stand-in of the host (IDE core): a sequence of statements of the stand-in's structured text parse tree; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;
using System.Collections.Generic;
using PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces;

namespace PELTELOR.ElreVia.StandIn.ParseTree
{
    /// <summary>Statements in a row (a POU's body, the body of a loop or of a branch).</summary>
    internal class StSequenceStatement : StStatement, _ISequenceStatement, ISequenceStatement
    {
        readonly List<_IStatement> _statements;

        public StSequenceStatement(StSource source, int nOffset, int nLength, List<_IStatement> statements)
            : base(source, nOffset, nLength)
        {
            _statements = statements;
        }

        public IList<_IStatement> _StatementList
        {
            get { return _statements; }
        }

        public IList<_IStatement> StatementList
        {
            get { return _statements; }
        }

        public override void Accept(IExprementVisitor visitor)
        {
            visitor.visit((_ISequenceStatement)this);
        }
    

        IStatement[] ISequenceStatement.Statements
        {
            get { return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Cast<IStatement>(_statements)); }
        }

        void ISequenceStatement.AddStatement(IStatement statement)
        {
            _statements.Add((_IStatement)statement);
        }
    }
}
