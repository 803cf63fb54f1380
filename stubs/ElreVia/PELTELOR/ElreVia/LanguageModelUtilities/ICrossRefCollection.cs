// Stand-in of the host (IDE core) type ICrossRefCollection: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LanguageModelUtilities
{
    /// <summary>The cross references of a symbol (a reference may occur more than once).</summary>
    public interface ICrossRefCollection : IEnumerable<ICrossReferenceNode>
    {
        /// <summary>The refactoring operation for the node (null when it has none).</summary>
        PELTELOR.ElreVia.Refactoring.IRefactoringOperation this[ICrossReferenceNode node] { get; }

        /// <summary>The same as the indexer, as a function.</summary>
        PELTELOR.ElreVia.Refactoring.IRefactoringOperation GetOperationFor(ICrossReferenceNode node);

        /// <summary>The nodes of both collections.</summary>
        ICrossRefCollection GetUnion(ICrossRefCollection other);

        /// <summary>The nodes grouped by the position id they are at.</summary>
        System.Collections.Generic.IDictionary<long, ICrossRefCollection> SplitByPositionId();
    }
}
