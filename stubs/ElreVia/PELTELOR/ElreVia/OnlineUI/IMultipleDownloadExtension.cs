// Stand-in of the host (IDE core) type IMultipleDownloadExtension: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.OnlineUI
{
    /// <summary>A further download the multiple-download dialog offers (checked, built, tested and performed with the applications).</summary>
    public interface IMultipleDownloadExtension
    {
        IMultipleDownloadExtensionProvider Provider { get; }

        string Name { get; }

        /// <summary>Whether the dialog selects it at first.</summary>
        bool Selected { get; }

        void Check(IMultipleDownloadContext context);

        void Build(IMultipleDownloadContext context);

        void TestConnection(IMultipleDownloadContext context);

        bool PerformDownload(IMultipleDownloadContext context);
    }
}
