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

        /// <summary>Starts deleting a directory on the controller (053's file download clears a target folder).</summary>
        IAsyncResult BeginDeleteDir(AsyncCallback callback, object asyncState, string stDirectory);

        /// <summary>Starts deleting a file on the controller.</summary>
        IAsyncResult BeginDeleteFile(AsyncCallback callback, object asyncState, string stFile);

        /// <summary>Ends a delete (of a file or a directory); throws what the controller answered if it failed.</summary>
        void EndDeleteFile(IAsyncResult asyncResult);

        /// <summary>Creates a directory on the controller.</summary>
        void CreateDirectory(string stDirectory);
    }
}
