// Stand-in of the host (IDE core) type SymbolConfigSignatureTable: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// The signatures the symbol configuration shows, by "name;library": when a signature of the project, a library or
    /// a symbol set is updated, the table keeps its own copy of it, and a collection of signatures is brought up to
    /// date with those copies.
    /// </summary>
    public class SymbolConfigSignatureTable
    {
        readonly LDictionary<string, ISymbolConfigSignature> _dictSearchName2Signature = new LDictionary<string, ISymbolConfigSignature>();
        readonly LHashSet<string> _updatedSignatures = new LHashSet<string>();

        static string SearchName(ISymbolConfigSignature signature)
        {
            return string.Format("{0};{1}", signature.Name, signature.LibraryId);
        }

        /// <summary>Takes a copy of the updated signature.</summary>
        public void Update(ISymbolConfigSignature3 signature)
        {
            string stSearchName = SearchName(signature);
            _dictSearchName2Signature[stSearchName] = new SymbolConfigSignature(signature);
            _updatedSignatures.Add(stSearchName);
        }

        /// <summary>Replaces each signature of the collection that was updated by the table's copy.</summary>
        public void UpdateCollection(IList<ISymbolConfigSignature> signatures)
        {
            for (int i = 0; i < signatures.Count; i++)
            {
                string stSearchName = SearchName(signatures[i]);
                if (_updatedSignatures.Contains(stSearchName))
                    signatures[i] = _dictSearchName2Signature[stSearchName];
            }
        }
    }
}
