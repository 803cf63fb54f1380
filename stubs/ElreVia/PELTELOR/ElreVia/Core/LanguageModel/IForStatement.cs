// Stand-in of the host (IDE core) type IForStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A FOR loop.</summary>
    public interface IForStatement : IStatement
    {

        /// <summary>The assignment of the start value to the counter.</summary>
        IExpression CounterStart { get; }

        /// <summary>The upper bound (TO).</summary>
        IExpression UpperBound { get; }

        /// <summary>The condition that ends the loop (the counter beyond the bound).</summary>
        IExpression Condition { get; }

        /// <summary>The step (BY), or null.</summary>
        IExpression By { get; }

        /// <summary>The increment of the counter.</summary>
        IExpression Counter { get; }

        /// <summary>The body.</summary>
        IStatement Controlled { get; }
    }
}
