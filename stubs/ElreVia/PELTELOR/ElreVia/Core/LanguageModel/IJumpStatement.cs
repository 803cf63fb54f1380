// Stand-in of the host (IDE core) type IJumpStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A JMP statement.</summary>
    public interface IJumpStatement : IStatement
    {
        /// <summary>The condition of a conditional jump; null for an unconditional one.</summary>
        IExpression Condition { get; }

        string Label { get; }
    }
}
