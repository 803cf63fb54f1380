// Stand-in of the host (IDE core) type ISymbolConfigObject14: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>A symbol configuration with named symbol sets.</summary>
    public interface ISymbolConfigObject14 : ISymbolConfigObject
    {
        /// <summary>The names of the configuration's symbol sets.</summary>
        string[] SymbolSetNames { get; }

        /// <summary>The project's signatures (POUs and lists) selected for publishing.</summary>
        IList<ISymbolConfigSignature> SelectedSignatures { get; }

        /// <summary>The project's types selected for publishing.</summary>
        IList<ISymbolConfigSignature> SelectedTypes { get; }

        /// <summary>The selected signatures as the symbol sets hold them.</summary>
        IList<ISymbolConfigSignature3> SymbolSetSelectedSignatures { get; }

        /// <summary>The selected types as the symbol sets hold them.</summary>
        IList<ISymbolConfigSignature3> SymbolSetSelectedTypes { get; }
    }
}
