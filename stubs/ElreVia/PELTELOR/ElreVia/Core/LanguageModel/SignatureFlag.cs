// Stand-in of the host (IDE core) type SignatureFlag: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>Flags of a signature (a compiled POU, type or list).</summary>
    public enum SignatureFlag
    {
        LibraryTask,
        FunctionReturnVariableIsClass,
        ImplicitVariable,
        /// <summary>An alias type whose target still has to be looked up.</summary>
        TO_BE_RESOLVED,
        CallAfterInitOnlineChange
    }
}
