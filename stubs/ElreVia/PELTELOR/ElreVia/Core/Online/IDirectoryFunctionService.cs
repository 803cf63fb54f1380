// Stand-in of the host (IDE core) type IDirectoryFunctionService: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Lists the directories of the controller's file system.</summary>
    public interface IDirectoryFunctionService
    {
        IAsyncResult BeginGetDirectoryInfos(AsyncCallback callback, object asyncState, string stDirectory, bool bIncludeSubDirectories);

        /// <summary>The entries of the directory; null when the controller has no such directory.</summary>
        IDirInfo[] EndGetDirectoryInfo(IAsyncResult asyncResult);

        /// <summary>Stops a reading of directory infos begun with BeginGetDirectoryInfos.</summary>
        void CancelGetDirectoryInfo(IAsyncResult asyncResult);
    }
}
