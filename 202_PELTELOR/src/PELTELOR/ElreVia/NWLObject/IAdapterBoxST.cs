/*
 * Declares an adapter that turns a box of a box tree into a text snippet.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.NWLObject
{
    public interface IAdapterBoxST
    {
        string GetSnippet(IBoxTreeBox ibtb);
    }
}
