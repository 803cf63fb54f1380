// Stand-in of the host (IDE core) type SymbolConfigObject: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.SymbolConfigObject
{
    /// <summary>
    /// The symbol configuration of an application: the signatures and types selected for publishing, and the same as
    /// the symbol sets hold them. When the project loads, the signatures that are hidden (flagged hidden in the language
    /// model, or implicit: named with a leading "__") are left out of the selection.
    /// </summary>
    [TypeGuid("{2B6E9C14-7A3F-4D58-9E01-C45D8A7F3B62}")]
    public class SymbolConfigObject : ISymbolConfigObject14
    {
        public IMetaObject MetaObject { get; set; }

        public string[] SymbolSetNames { get; set; } = new string[0];

        public IList<ISymbolConfigSignature> SelectedSignatures { get; } = new List<ISymbolConfigSignature>();

        public IList<ISymbolConfigSignature> SelectedTypes { get; } = new List<ISymbolConfigSignature>();

        public IList<ISymbolConfigSignature3> SymbolSetSelectedSignatures { get; } = new List<ISymbolConfigSignature3>();

        public IList<ISymbolConfigSignature3> SymbolSetSelectedTypes { get; } = new List<ISymbolConfigSignature3>();

        /// <summary>Called when the project with the configuration has loaded: hidden signatures leave the selection.</summary>
        public void AfterProjectLoaded()
        {
            foreach (IList<ISymbolConfigSignature> selection in new[] { SelectedSignatures, SelectedTypes })
            {
                foreach (ISymbolConfigSignature3 signature in selection.OfType<ISymbolConfigSignature3>().Where(IsHiddenSignature).ToArray())
                    selection.Remove(signature);
            }
        }

        bool IsHiddenSignature(ISymbolConfigSignature3 signature)
        {
            return !signature.GetFlag(SymbolConfigSignatureFlags.Hidden) ? signature.Name.StartsWith("__", System.StringComparison.Ordinal) : true;
        }
    }
}
