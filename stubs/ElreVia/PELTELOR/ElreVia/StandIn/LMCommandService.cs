// Stand-in of the host (IDE core) type LMCommandService: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>The language model commands of the stand-in host: it keeps no compile results, so none are cleared.</summary>
    internal class LMCommandService : ILMCommandService3
    {
        public event EventHandler AfterClearAll { add { } remove { } }

        /// <summary>There is no compiler, so no update of the download information runs in the background.</summary>
        public bool IsAsyncUpdateDownloadInfoInProgress(Guid applicationGuid)
        {
            return false;
        }

        public void WaitForAsyncUpdateDownloadInfoCompleted(Guid applicationGuid)
        {
        }
    }
}
