// Stand-in of the host (IDE core) type SequenceStatement: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>A sequence of statements (e.g. the body of a POU).</summary>
    public class SequenceStatement : ISequenceStatement
    {
        readonly List<IStatement> _statements = new List<IStatement>();

        public SequenceStatement(params IStatement[] statements)
        {
            _statements.AddRange(statements);
        }

        public IStatement[] Statements
        {
            get { return _statements.ToArray(); }
        }

        public void AddStatement(IStatement statement)
        {
            _statements.Add(statement);
        }

        /// <summary>A statement folds to no constant.</summary>
        public ILiteralValue Literal(IScope scope)
        {
            return null;
        }

        public bool IsLiteral
        {
            get { return false; }
        }

        /// <summary>A statement has no data.</summary>
        public IDataLocation DataLocation(IScope scope)
        {
            return null;
        }

        public ICodeGeneratorAttributes CGAttributes { get; set; }

        public void AcceptVisitor(IExprVisitor visitor)
        {
            visitor.visit(this);
        }

        /// <summary>The stand-in parser keeps no source positions.</summary>
        public ISourcePosition Position
        {
            get { return null; }
        }

        public override string ToString()
        {
            return string.Join(" ", _statements.Select(s => s.ToString()));
        }
    }
}
