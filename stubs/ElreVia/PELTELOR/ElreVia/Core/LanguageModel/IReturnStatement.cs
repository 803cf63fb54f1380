// Stand-in of the host (IDE core) type IReturnStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A RETURN statement.</summary>
    public interface IReturnStatement : IStatement
    {
        /// <summary>The condition of a conditional return; null for an unconditional one.</summary>
        IExpression Condition { get; }
    }
}
