// Stand-in of the host (IDE core) type ILMCommandService3: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    public interface ILMCommandService3 : ILMCommandService
    {
        bool IsAsyncUpdateDownloadInfoInProgress(Guid applicationGuid);

        void WaitForAsyncUpdateDownloadInfoCompleted(Guid applicationGuid);
    }
}
