// Stand-in of the host (IDE core) type IBuildCleanupProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.BuildCommands
{
    /// <summary>Drops what a plug-in keeps of an application's compile results (Build, Clean / Clean all).</summary>
    public interface IBuildCleanupProvider
    {
        void Clean(Guid applicationGuid);

        void CleanAll();
    }
}
