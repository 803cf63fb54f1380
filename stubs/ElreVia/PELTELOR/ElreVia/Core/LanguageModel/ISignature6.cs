// Stand-in of the host (IDE core) type ISignature6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>A signature of the precompiled model: numbered within the precompile, with its parent's number.</summary>
    public interface ISignature6 : ISignature
    {
        /// <summary>The number of the signature in the precompiled model.</summary>
        int PrecompileId { get; }

        /// <summary>The number of the signature this one belongs to (a method's function block), -1 when none.</summary>
        int PrecompileParentId { get; }

        bool IsCompiledLibraryObject { get; }

        IVariable[] AllOutputs { get; }

        /// <summary>The variable of the signature with that precompile id, or null.</summary>
        IVariable4 GetVariableForPrecompileId(int nPrecompileId);
    }
}
