/*
 * Extends a download item with a settable DownloadState, a file path, an error message and a
 * progress percentage.
 */
namespace PelreLin.FwPkg.Update
{
    internal interface IFileDownloadItem : IDownloadItem
    {
        DownloadState State { get; set; }
        string GetFilePath();
        void SetErrorMessage(string msg);
        void SetProgressPercentage(int progressPercentage);
    }
}
