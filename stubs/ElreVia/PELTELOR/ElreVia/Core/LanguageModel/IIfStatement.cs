// Stand-in of the host (IDE core) type IIfStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>An IF statement.</summary>
    public interface IIfStatement : IStatement
    {
        /// <summary>The statements run when the condition holds.</summary>
        IStatement IfThen { get; }

        /// <summary>The ELSIF branches (none: empty).</summary>
        IElseIf[] ElseIf { get; }

        /// <summary>The statements of the ELSE branch; null when there is none.</summary>
        IStatement IfElse { get; }
    }
}
