/*
 * Declares what an online-download view model exposes: a base URL, a downloader, an owner window
 * and a loading flag that can be read and set.
 */
using System.Windows;
using PelreLin.FwPkg.Update;

namespace PelreLin.FwPkg.Update
{
    interface IOnlineDownloadVM
    {
        string Base_Url { get; }
        IFileDownloader DownloadManager { get; }
        Window Owner { get; }
        bool IsLoading { set; get; }
    }
}
