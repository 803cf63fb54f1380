// Stand-in of the host (IDE core) type ILanguageModelManager: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>The language model manager (a system instance): the models handed to the compiler.</summary>
    public interface ILanguageModelManager
    {
        /// <summary>The precompiled state of the application, or null when there is none.</summary>
        IPreCompileContext GetPrecompileContext(Guid applicationGuid);

        /// <summary>Hands the model of the provider to the compiler.</summary>
        void PutLanguageModel(ILanguageModelProvider provider, bool bSynchronous);

        /// <summary>Removes the model that was put for the object.</summary>
        void RemoveLanguageModelOfObject(int nProjectHandle, Guid objectGuid);
    }
}
