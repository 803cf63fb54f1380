// Stand-in of the host (IDE core) type _IPreCompileContext: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.LanguageModelManager.InternalInterfaces
{
    public interface _IPreCompileContext : IPreCompileContext
    {
        /// <summary>The POUs of the context with their parse trees.</summary>
        IEnumerable<_ICompiledPOU> AllCompiledPOUs { get; }
        /// <summary>The signature of the object.</summary>
        _ISignature this[Guid objectGuid] { get; }

        /// <summary>The signatures below the object's signature (methods, actions, steps; 219).</summary>
        IEnumerable<_ISignature> _GetSubSignatures(Guid objectGuid);
    }
}
