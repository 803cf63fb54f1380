/*
 * Downloads update files with a WebClient that carries the credentials and proxy from the update
 * options. The synchronous download writes straight to the target path. The asynchronous one
 * writes to a temp file, copies it over the target only on success, then unhooks its handlers,
 * disposes the client and hands completion to the caller's handler. DownloadAndDeserializeXmlFile
 * chains a synchronous download into a temp file with XML deserialization of that file.
 */
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Utilities.Update.GUI;
using Aldario.Common.XmlUtilities;
using ALDARIO.Combivis.Utilities.Update;
using System;
using System.ComponentModel;
using System.IO;
using System.Net;

namespace ALDARIO.Combivis.Utilities.Update
{
  [TypeGuid("{FD97C8D3-390F-4D60-BBFE-BEED52065F3F}")]
  public class UpdateHelper : IUpdateHelper
  {
    #region IUpdateHelper members
    public void DownloadFileFromServer(string sourceUrl, string targetFilePath)
    {
      // Ensure directory existence of target file
      FileInfo fileInfo = new FileInfo(targetFilePath);
      // The target's parent folder is created first, so the download has an existing folder to
      // write into.
      DirectoryInfo directoryInfo = fileInfo.Directory;
      if (!directoryInfo.Exists)
        directoryInfo.Create();

      // The client is disposed as soon as the blocking download returns or throws.
      using (WebClient webClient = GetDownloadWebClient())
        webClient.DownloadFile(sourceUrl, targetFilePath);
    }

    public void DownloadFileFromServerAsync(string sourceUrl,
                                            string targetFilePath,
                                            DownloadProgressChangedEventHandler progressChangedEventHandler,
                                            AsyncCompletedEventHandler completedEventHandler)
    {
      // No using block here: the client must outlive this method, and the completion handler below
      // disposes it.
      WebClient webClient = GetDownloadWebClient();
      webClient.DownloadProgressChanged += progressChangedEventHandler;

      // Ensure directory existence of target file
      FileInfo fileInfo = new FileInfo(targetFilePath);
      DirectoryInfo directoryInfo = fileInfo.Directory;
      if (!directoryInfo.Exists)
        directoryInfo.Create();

      // GetTempFileName creates an empty, uniquely named file, which the download then overwrites.
      string tmpFileName = Path.GetTempFileName();
      AsyncCompletedEventHandler disposeHandler = null; //To allow removing the handler during deletion, it has to be declared beforehand
      // On success the temp file is copied over the target (overwrite allowed) and then deleted.
      // On error or cancellation it is only deleted, so the target keeps its previous content.
      disposeHandler = (s, ea) =>
      {
        if (ea.Error == null && !ea.Cancelled)
        {
          File.Copy(tmpFileName, targetFilePath, true);
          File.Delete(tmpFileName);
        }
        else
        {
          File.Delete(tmpFileName);
        }
        // Both handlers are removed before Dispose, and the caller's completed handler runs last,
        // after the target file is already in place.
        webClient.DownloadFileCompleted -= disposeHandler;
        webClient.DownloadProgressChanged -= progressChangedEventHandler;
        webClient.Dispose();
        completedEventHandler.Invoke(s, ea);
      };
      webClient.DownloadFileCompleted += disposeHandler;
      // First download to temp file in order to prevent command prompt,
      // wich is opened for waiting credentials, to interfere with access on temp file
      webClient.DownloadFileAsync(new Uri(sourceUrl), tmpFileName);
    }

    /// <summary>
    /// Gets a web client handling the update connection (adding credentials, proxy...)
    /// </summary>
    public WebClient GetDownloadWebClient()
    {
      // A new client is built on every call, so changed update options apply to the next download.
      return new WebClient()
      {
        Credentials = OptionAccess.UpdateOptions.GetUpdateFtpCredentials(),
        Proxy = OptionAccess.UpdateOptions.GetUpdateWebProxy()
      };
    }

    public T DownloadAndDeserializeXmlFile<T>(string url)
    {
      string serverUpdateInfoFile = Path.GetTempFileName();
      DownloadFileFromServer(url, serverUpdateInfoFile);
      T serverUpdateInfo = default(T);
      // An InvalidOperationException from deserialization is rethrown as an XmlException that
      // keeps the original as its inner exception.
      try
      {
        serverUpdateInfo = serverUpdateInfoFile.XMLDeserializeFile<T>();
      }
      catch (InvalidOperationException ex)
      {
        throw new System.Xml.XmlException("Downloaded file is not valid!", ex);
      }
      File.Delete(serverUpdateInfoFile);
      return serverUpdateInfo;
    }
    #endregion
  }
}
