// Stand-in of the host (IDE core) type IOnlineDevice2: a plain replacement so the parts compile and run; not the real host.
using System.IO;

namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>An online device that transfers files.</summary>
    public interface IOnlineDevice2 : IOnlineDevice
    {
        IFileUpload CreateFileUpload(Stream localStream, string stRemoteFileName);

        IFileDownload CreateFileDownload(Stream localStream, string stRemoteFileName);
    }
}
