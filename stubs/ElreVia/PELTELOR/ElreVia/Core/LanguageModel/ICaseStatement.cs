// Stand-in of the host (IDE core) type ICaseStatement: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A CASE statement.</summary>
    public interface ICaseStatement : IStatement
    {
        /// <summary>The value the cases are chosen by.</summary>
        IExpression Switch { get; }

        ICase[] Cases { get; }

        /// <summary>The ELSE branch, or null.</summary>
        IStatement Else { get; }
    }
}
