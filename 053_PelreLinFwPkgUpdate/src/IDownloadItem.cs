/*
 * Contract for a named download entry that can report its progress state and be cancelled.
 */
namespace PelreLin.FwPkg.Update
{
    internal interface IDownloadItem
    {
        string DisplayName { get; }
        bool IsDownloading { get; }
        bool Aborting { get; }
        void CancelDownload();
    }
}
