/*
 * Runs the shared update flow for components installed from downloaded package files. The file is
 * downloaded into a fresh temp folder, unzipped there if needed, and each file matching the
 * pattern is handed to the subclass's InstallComponent. Execute blocks on a ManualResetEvent until
 * the asynchronous download completes. Progress runs 0–50% for the download and 50–75% for
 * unzipping when zipped, or 0–100% for the download alone. A failed download returns an empty
 * array; otherwise the follow-up actions are returned even when installation failed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Messages;
using static ALDARIO.Combivis.Utilities.Update.UpdateUtilities;
using ALDARIO.Combivis.Utilities.Update;

namespace ALDARIO.Combivis.Base.Update.Components
{
    public abstract class UpdateComponent_DeviceLib_Base : UpdateComponentBase
    {
        private string _serverFileLocation;
        private bool _zipped;
        private Action _detailsHandler;
        private Version _onlineVersion;
        private string _fileNamePattern;

        public UpdateComponent_DeviceLib_Base(string category, Icon icon, string fileName, Version localVersion, Version onlineVersion, string serverFileLocation
                                      , bool zipped, string fileNamePattern
                                      , Action detailsHandler = null, params IUpdateFollowUpAction[] followUpActions)
            : base(category
                  , icon
                  , fileName
                  , localVersion.Equals(new Version(0, 0, 0, 0)) ? "---" : localVersion.ToString()
                  , onlineVersion.ToString()
                  , detailsHandler != null
                  , (localVersion < onlineVersion))
        {
            _onlineVersion = onlineVersion;
            _serverFileLocation = serverFileLocation;
            _zipped = zipped;
            _fileNamePattern = fileNamePattern;
            _detailsHandler = detailsHandler;
            _followUpActions = followUpActions;
        }

        public override void ShowDetails()
        {
            _detailsHandler.Invoke();
        }

        /// <summary>
        /// The constructor replaces this with the params array, which is empty when the caller
        /// passes no actions.
        /// </summary>
        private IUpdateFollowUpAction[] _followUpActions = new IUpdateFollowUpAction[] { };

        public override IEnumerable<IUpdateFollowUpAction> Execute()
        {
            var wh = new ManualResetEvent(false);
            // When the download is not zipped, the last segment of the server location names the
            // local copy.
            var localFileName = Path.GetFileName(_serverFileLocation);
            // A new GUID-named folder for each run keeps files from earlier runs out of the
            // pattern search below.
            var tempDirectory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            if (!Directory.Exists(tempDirectory))
            {
                Directory.CreateDirectory(tempDirectory);
            }
            // A zipped archive is downloaded to a separate temp file, so only its extracted
            // contents land in tempDirectory and take part in the search.
            var localFile = _zipped ? Path.GetTempFileName() : Path.Combine(tempDirectory, localFileName);

            try
            {
                ProgressDisplay = UpdateResources.Status_DownloadingFile;
                OnProgressMessage(UpdateResources.Status_DownloadingFile, Severity.Information);

                Exception error = null;
                // The progress callback halves the scale when an unzip step follows; for example,
                // 60% downloaded shows 30. The completion callback turns a cancellation into
                // CancelledByUserException and releases the wait handle, so error is read only
                // after the download has finished.
                UpdateUtilities.UpdateHelper.DownloadFileFromServerAsync(_serverFileLocation, localFile, (o, ea) =>
                {
                    ProgressPercentage = (int)(ea.ProgressPercentage * (_zipped ? .5 : 1.0));
                }, (o, ea) =>
                {
                    error = ea.Error;
                    if (ea.Cancelled)
                        error = new PELTELOR.ElreVia.Core.Online.CancelledByUserException();
                    wh.Set();
                });

                wh.WaitOne();

                if (error != null)
                {
                    SetStatusAndMessage(error.Message, Severity.Error);
                    Status = UpdateStatus.FAILED;
                    return new IUpdateFollowUpAction[] { };
                }
            }
            catch (Exception ex)
            {
                wh.Set();
                SetStatusAndMessage(ex.Message, Severity.FatalError);
                Status = UpdateStatus.FAILED;
                return new IUpdateFollowUpAction[] { };
            }

            if (_zipped)
            {
                SetStatusAndMessage(UpdateResources.Status_UnZippingFile, Severity.Information);

                // Unzip progress maps onto 50–75%; for example, 40% extracted gives 50 + 10 = 60.
                UnZipFile(localFile, tempDirectory, true, true, (o, ea) =>
                {
                    ProgressPercentage = 50 + (int)(ea.PercentComplete * .25);
                });

                SetStatusAndMessage(UpdateResources.Status_FileUnzipped, Severity.Information);
            }


            // Searches tempDirectory and all its subfolders, so matching files nested anywhere in
            // the archive are found.
            var filesToExecute = new DirectoryInfo(tempDirectory).EnumerateFiles(_fileNamePattern, SearchOption.AllDirectories).ToList();


            var success = true;
            if (filesToExecute.Count > 0)
            {
                // Every matching file is attempted even after one fails. A single failure keeps
                // success false, so SUCCESS is not set and the FAILED status from InstallComponent
                // stands.
                foreach (var fileToExecute in filesToExecute)
                {
                    SetStatusAndMessage(string.Format(UpdateResources.Status_Installing_Component_0_Name_1_Version_2_, GetComponentTypeString(), fileToExecute.Name, _onlineVersion), Severity.Information);

                    if (InstallComponent(fileToExecute))
                    {
                        SetStatusAndMessage(string.Format(UpdateResources.Status_Installed_Component_0_Name_1_Version_2_, GetComponentTypeString(), fileToExecute.Name, _onlineVersion), Severity.Information);
                    }
                    else
                    {
                        success = false;
                    }
                }

                // Errors while deleting temp files are swallowed, so cleanup cannot change the
                // outcome of the install. The extraction folder is removed only for zipped
                // downloads.
                try
                {
                    if (_zipped)
                        Directory.Delete(tempDirectory, true);
                    File.Delete(localFile);
                }
                catch (Exception)
                {
                }
            }
            else
            {
                // With no matching file the component fails, but the follow-up actions are still
                // returned at the end.
                SetStatusAndMessage("The download does not contain a file matching the pattern!", Severity.Error);
                Status = UpdateStatus.FAILED;
                success = false;
            }
            if (success)
            {
                ProgressPercentage = 100;
                Status = UpdateStatus.SUCCESS;
                SetStatusAndMessage(UpdateResources.Status_Completed, Severity.Information);
            }
            return _followUpActions;
        }

        protected abstract bool InstallComponent(FileInfo file);
        protected abstract string GetComponentTypeString();
    }
}
