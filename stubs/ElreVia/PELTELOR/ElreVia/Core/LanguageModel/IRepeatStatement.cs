// Stand-in of the host (IDE core) type IRepeatStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A REPEAT loop.</summary>
    public interface IRepeatStatement : IStatement
    {

        /// <summary>The condition of UNTIL.</summary>
        IExpression Condition { get; }

        /// <summary>The body.</summary>
        IStatement Controlled { get; }
    }
}
