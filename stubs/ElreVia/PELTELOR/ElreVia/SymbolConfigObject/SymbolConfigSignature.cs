// Stand-in of the host (IDE core) type SymbolConfigSignature: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// A signature of the symbol configuration (of the project, a library or a symbol set); a signature table's copy
    /// of a signature keeps the signature it was copied from and copies of its variables.
    /// </summary>
    public class SymbolConfigSignature : ISymbolConfigSignature3
    {
        readonly ISymbolConfigSignature3 _baseSignature;
        readonly SymbolConfigSignatureFlags _flags;

        public SymbolConfigSignature(string stName, string stLibraryId, SymbolConfigSignatureFlags flags, params ISymbolConfigVariable[] variables)
        {
            Name = stName;
            LibraryId = stLibraryId ?? string.Empty;
            _flags = flags;
            Variables = new List<ISymbolConfigVariable>(variables);
        }

        /// <summary>The table's copy of the signature.</summary>
        public SymbolConfigSignature(ISymbolConfigSignature3 baseSignature)
            : this(baseSignature.Name, baseSignature.LibraryId, baseSignature is SymbolConfigSignature s ? s._flags : SymbolConfigSignatureFlags.None,
                  baseSignature.Variables.Select(v => (ISymbolConfigVariable)new SymbolConfigVariable(v)).ToArray())
        {
            _baseSignature = baseSignature;
        }

        public string Name { get; }

        public string LibraryId { get; }

        public IList<ISymbolConfigVariable> Variables { get; }

        public bool GetFlag(SymbolConfigSignatureFlags flag)
        {
            return (_flags & flag) == flag;
        }
    }
}
