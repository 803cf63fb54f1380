// Stand-in of the host (IDE core) type IPersistentGVLService2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.GVLObject
{
    /// <summary>The persistent variable service as the online change and download patches (015) use it.</summary>
    public interface IPersistentGVLService2 : IPersistentGVLService
    {
        /// <summary>Whether the primary project keeps its persistent variables in the new mode.</summary>
        bool IsNewMode();

        /// <summary>Sends the info file of the application's persistent variables (for that code and data layout) to its controller.</summary>
        void DownloadPersistentInfoFile(Guid appObjectGuid, Guid codeId, Guid dataId);

        /// <summary>Brings the language model of the application's persistent variable lists up to date; whether it could.</summary>
        bool TryUpdateLanguageModel(Guid appObjectGuid);
    }
}
