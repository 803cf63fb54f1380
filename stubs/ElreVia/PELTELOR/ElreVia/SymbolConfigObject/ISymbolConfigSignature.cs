// Stand-in of the host (IDE core) type ISymbolConfigSignature: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>A signature (a POU, list or type) in the symbol configuration, with its variables.</summary>
    public interface ISymbolConfigSignature
    {
        string Name { get; }

        /// <summary>The library the signature comes from (empty for the project's own).</summary>
        string LibraryId { get; }

        IList<ISymbolConfigVariable> Variables { get; }
    }
}
