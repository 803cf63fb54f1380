// Stand-in of the host (IDE core) type IWhileStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A WHILE loop.</summary>
    public interface IWhileStatement : IStatement
    {

        IExpression Condition { get; }

        /// <summary>The body.</summary>
        IStatement Controlled { get; }
    }
}
