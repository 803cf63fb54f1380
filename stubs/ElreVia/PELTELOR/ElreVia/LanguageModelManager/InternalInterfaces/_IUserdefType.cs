// Stand-in of the host (IDE core) type _IUserdefType: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    /// <summary>A user-defined type (function block, structure, interface, ...) as the language model manager holds it.</summary>
    public interface _IUserdefType : ICompiledType
    {
        /// <summary>The scope that declares the type; negative when it is not scoped by its declaration.</summary>
        int ScopeId { get; }

        int SignatureId { get; }
    }
}
