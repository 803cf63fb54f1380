// Stand-in of the host (IDE core) type ICheckedFileTransfer: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A file transfer that checks the file (checksum) after transferring it.</summary>
    public interface ICheckedFileTransfer
    {
        void DisableCheckedFileTransfer();
    }
}
