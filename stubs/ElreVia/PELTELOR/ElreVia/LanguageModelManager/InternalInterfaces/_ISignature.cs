// Stand-in of the host (IDE core) type _ISignature: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>A signature as the language model manager holds it. (Members are added as parts need them.)</summary>
    // 219 hands an _ISignature where a signature of the language model is taken: it is one (added for this build).
    public interface _ISignature : PELTELOR.ElreVia.Core.LanguageModel.ISignature
    {
        /// <summary>The variables (219).</summary>
        System.Collections.Generic.IList<_IVariable> AllVariables { get; }

        /// <summary>The id of the signature in its precompile context (219).</summary>
        int PrecompileId { get; }

        /// <summary>Inserts the variable at the index.</summary>
        void InsertVariable(_IVariable variable, int nIndex);

        string OrgName { get; }

        bool GetFlag(PELTELOR.ElreVia.Core.LanguageModel.SignatureFlag flag);

        bool HasAttribute(string stAttribute);

        /// <summary>The library the signature comes from (empty for the project's own).</summary>
        string LibraryPath { get; }

        /// <summary>The variable of that id; null when the signature has none.</summary>
        PELTELOR.ElreVia.Core.LanguageModel.IVariable this[int nId] { get; }
    }
}
