/*
 * Lists the states a file download item reports through its State property.
 */
namespace PelreLin.FwPkg.Update
{
    internal enum DownloadState
    {
        NONE, SSL_FAILED, DOWNLOADING, DOWNLOAD_FINISHED, DOWNLOAD_ERROR, CANCELED
    }
}
