/*
 * Downloads a file from a URL to a local path, either by blocking or asynchronously with progress
 * and state reported through an IFileDownloadItem. The asynchronous path starts a WebClient
 * download, and the WebClient events write progress and the final state into the item. A
 * background poll waits for that state to leave DOWNLOADING and forwards abort requests as
 * cancellations. Each instance adds a certificate validation handler to the process-wide
 * ServicePointManager, which only Dispose removes.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using log4net;

namespace PelreLin.FwPkg.Update
{
    internal class FileDownloader : IFileDownloader, IDisposable
    {
        /// <summary>
        /// Guards Dispose so the handler is unregistered at most once.
        /// </summary>
        private bool disposedValue;

        static readonly ILog log = LogManagerWrapper.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal FileDownloader() : base()
        {
            // ServicePointManager is static, so this handler applies to every HTTPS request in the
            // process while this instance is alive.
            ServicePointManager.ServerCertificateValidationCallback += OnValidateRemoteCertificate;
            // Zero idle time means idle connections are not kept for reuse between downloads.
            ServicePointManager.MaxServicePointIdleTime = 0;
        }

        /// <summary>
        /// Accepts a server certificate only when SslPolicyErrors is None; any name, chain or
        /// availability error rejects the connection.
        /// </summary>
        private bool OnValidateRemoteCertificate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            if(SslPolicyErrors.None == error)
            {
                return true;
            }
            return false;
        }

        // Download file as synchronous
        public bool DownloadFile(Uri downloadUrl, string downloadPath)
        {
            LogDownlingInformation(downloadUrl, downloadPath);
            try
            {
                using (var client = new WebClient())
                {
                    client.DownloadFile(downloadUrl, downloadPath);

                    // Success is judged only by the target file existing afterwards; any exception
                    // from the download is caught below and reported as false.
                    if (File.Exists(downloadPath))
                    {
                        return true;
                    }
                    return false;
                }
            }
            catch(System.Exception e)
            {
                LogException(e);
                return false;
            }
        }

        // Download file as asynchronous
        public async Task<bool> DownloadFileAsync(Uri downloadUrl, string downloadPath, IFileDownloadItem item)
        {
            // The state must be DOWNLOADING before the wait starts, because the polling loop exits
            // as soon as the state is anything else.
            item.State = DownloadState.DOWNLOADING;

            LogDownlingInformation(downloadUrl, downloadPath);
            try
            {
                using (var client = new WebClient())
                {
                    client.DownloadProgressChanged += OnWebClientDownloadProgressChanged;
                    client.DownloadFileCompleted += OnWebClientDownloadFileCompleted;
                    // The item is passed as user state so the event handlers can find it without
                    // shared fields.
                    client.DownloadFileAsync(downloadUrl, downloadPath, item);
                    // Block here to wait downloading compelete but not block the main thread
                    await WaitingDownloadCompelete(client, item);

                    // Handlers are detached only when the wait finishes without an exception; an
                    // exception jumps to the catch and skips these lines.
                    client.DownloadProgressChanged -= OnWebClientDownloadProgressChanged;
                    client.DownloadFileCompleted -= OnWebClientDownloadFileCompleted;
                }
            }
            catch(System.Exception e)
            {
                item.State = DownloadState.DOWNLOAD_ERROR;
                LogException(e);
                return false;
            }

            // Cancelled and failed downloads leave CANCELED or DOWNLOAD_ERROR, so only a completed
            // download returns true.
            return item.State == DownloadState.DOWNLOAD_FINISHED;
        }

        private void OnWebClientDownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Events whose user state is not a download item are ignored.
            IFileDownloadItem item = e.UserState as IFileDownloadItem;
            if(item == null)
            {
                return;
            }

            if(e.Error != null)
            {
                ParseError(e.Error, item);
                LogException(e.Error);                   
                return;
            }
            item.State = DownloadState.DOWNLOAD_FINISHED;
        }

        private void LogDownlingInformation(Uri downloadUrl, string downloadPath)
        {
            if(downloadUrl == null) {
                log.Error("Invalid Url");
                return;
            }
            log.Info("Downloading: " + downloadUrl.ToString() + " to path: " + downloadPath);
        }

        private void LogException(System.Exception e)
        {
            WebException we = e as WebException;
            if(we != null) {
                log.Error(string.Format("Downloading failed with status {0}", we.Status));
            }

            log.Error("Downloading failed with exception " + e.Message);
        }

        /// <summary>
        /// Maps a failure to a state: a WebException with status RequestCanceled, as raised after
        /// CancelAsync, gives CANCELED; any other WebException gives DOWNLOAD_ERROR plus a user
        /// message; any other exception gives DOWNLOAD_ERROR with no message.
        /// </summary>
        private void ParseError(System.Exception e, IFileDownloadItem item)
        {
            if(e is WebException)
            {
                if((e as WebException).Status == WebExceptionStatus.RequestCanceled)
                {
                    item.State = DownloadState.CANCELED;
                }
                else
                {
                    item.State = DownloadState.DOWNLOAD_ERROR;
                    item.SetErrorMessage(Resources.ONLINE_DOWNLOAD_WINDOW_DOWNLOAD_FAILED);
                }
            }
            else
            {
                item.State = DownloadState.DOWNLOAD_ERROR;
            }
        }

        private void OnWebClientDownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            IFileDownloadItem item = e.UserState as IFileDownloadItem;
            if (item == null)
            {
                return;
            }
            item.SetProgressPercentage(e.ProgressPercentage);
        }

        /// <summary>
        /// Polls every 500 ms on a pool thread until the completion handler moves the state away
        /// from DOWNLOADING; while Aborting is set, CancelAsync is called on each poll. For
        /// example, an abort leads to a RequestCanceled error, the state becomes CANCELED, the loop
        /// ends and the caller returns false.
        /// </summary>
        private async Task<bool> WaitingDownloadCompelete(WebClient client, IFileDownloadItem item)
        {
            return await Task.Run(() => {
                while (item.State == DownloadState.DOWNLOADING)
                {
                    Thread.Sleep(500);

                    if(item.Aborting)
                    {
                        client.CancelAsync();
                    }
                }
                return true;
            });
        }

        #region IDisposable Support
        protected virtual void Dispose(bool disposing)
        {
            if (!disposedValue)
            {
                if (disposing)
                {
                    ServicePointManager.ServerCertificateValidationCallback -= OnValidateRemoteCertificate;
                }
                disposedValue = true;
            }
        }

        /// <summary>
        /// The finalizer passes false, so the static certificate handler stays registered unless
        /// Dispose is called.
        /// </summary>
        ~FileDownloader()
        {           
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
