// Stand-in of the host (IDE core) type IFileUpload4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A later face of a file upload: it tells the controller the path of the file on this computer. (Members are added as parts need them.)</summary>
    public interface IFileUpload4 : IFileUpload2
    {
        void SetHostPath(string stHostPath);
    }
}
