// Stand-in of the host (IDE core) type ILanguageModelManager26: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILanguageModelManager26 : ILanguageModelManager22, ILanguageModelManager16
    {
        /// <summary>The ids of the last compile of the application (Guid.Empty when it was never compiled).</summary>
        void GetCompiledIds(Guid applicationGuid, out Guid codeId, out Guid dataId);
    }
}
