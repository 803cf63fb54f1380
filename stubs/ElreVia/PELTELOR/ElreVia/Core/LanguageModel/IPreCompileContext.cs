// Stand-in of the host (IDE core) type IPreCompileContext: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The precompiled state of one application.</summary>
    public interface IPreCompileContext
    {
        Guid ApplicationGuid { get; }

        IPrecompileScope CreatePrecompileScope(Guid objectGuid);

        /// <summary>The signature of the object, or null.</summary>
        ISignature GetSignature(Guid objectGuid);
    }
}
