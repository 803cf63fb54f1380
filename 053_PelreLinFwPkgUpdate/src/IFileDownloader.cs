using PelreLin.FwPkg.Update.Communication;
using System;
using System.Threading.Tasks;


namespace PelreLin.FwPkg.Update
{
    /// <summary>
    /// Provides the operation for downloading file
    /// </summary>
    internal interface IFileDownloader
    {
        /// <summary>
        /// Reports progress and state through the item while it runs; the result tells whether the
        /// file was saved.
        /// </summary>
        Task<bool> DownloadFileAsync(Uri downloadUrl, string downloadPath, IFileDownloadItem item);
        bool DownloadFile(Uri downloadUrl, string downloadPath);
    }
}
