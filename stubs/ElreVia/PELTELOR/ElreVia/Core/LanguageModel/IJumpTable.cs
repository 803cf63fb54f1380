// Stand-in of the host (IDE core) type IJumpTable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A dense run of case values of a CASE statement (Start..End) that a code generator may dispatch by a table.</summary>
    public interface IJumpTable
    {
        long Start { get; }

        long End { get; }

        /// <summary>The number of case values in the run.</summary>
        int Count { get; }

        /// <summary>A case value (a literal of the case labels).</summary>
        IExpression this[int nIndex] { get; }
    }
}
