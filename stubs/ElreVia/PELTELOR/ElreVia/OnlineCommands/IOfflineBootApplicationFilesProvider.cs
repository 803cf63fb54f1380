// Stand-in of the host (IDE core) type IOfflineBootApplicationFilesProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.OnlineCommands
{
    /// <summary>A plug-in that adds its files to an offline boot application (e.g. written to a card). The stand-in loads none of its own.</summary>
    public interface IOfflineBootApplicationFilesProvider
    {
        /// <summary>Writes the provider's files for the application of that project into the folder of its boot application.</summary>
        void CreateOfflineBootApplicationFiles(int nProjectHandle, Guid applicationGuid, string stBootApplicationPath);
    }
}
