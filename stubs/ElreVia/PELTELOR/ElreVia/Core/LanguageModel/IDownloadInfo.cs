// Stand-in of the host (IDE core) type IDownloadInfo: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.LanguageModel
{
    /// <summary>What a download of an application carries: the ids of its code and of its data layout.</summary>
    public interface IDownloadInfo
    {
        Guid CodeId { get; }

        Guid DataId { get; }
    }
}
