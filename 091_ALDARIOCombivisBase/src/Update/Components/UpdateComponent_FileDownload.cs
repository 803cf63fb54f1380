/*
 * Downloads one file from the update server into a target directory. When zipped, the file goes to
 * a temp file that is then extracted into that directory. The downloaded file's write time is
 * stamped with the component's date. Execute waits on a ManualResetEvent for the asynchronous
 * download. Cancel only sets a flag, which the progress callback checks to abort the WebClient;
 * the abort then surfaces as CancelledByUserException. The local and online dates given to the
 * constructor set the displayed values and the update-needed flag.
 */
using PELTELOR.ElreVia.Core;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities; using ALDARIO.Combivis.Utilities;
using ALDARIO.Combivis.Utilities.Update;
using static ALDARIO.Combivis.Utilities.Update.UpdateUtilities;
using ALDARIO.Utilities.DateAndTime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Net;
using System.Threading;
using PELTELOR.ElreVia.Core.Messages;

namespace ALDARIO.Combivis.Base.Update.Components
{
    public class UpdateComponent_FileDownload : UpdateComponentBase
    {
        private string _serverFileLocation;
        private bool _zipped;
        private bool _canCancel;
        /// <summary>
        /// Protected so UpdateComponent_DownloadAndExecute can search it for files to start after
        /// the download.
        /// </summary>
        protected string _targetDirectory;
        private Action _detailsHandler;
        /// <summary>
        /// Set to the online date. If it stays MinValue, the downloaded file's write time is left
        /// unchanged.
        /// </summary>
        private DateTime _componentDate = DateTime.MinValue;
        /// <summary>
        /// Written by Cancel and read in the progress callback, so cancellation takes effect only
        /// at the next progress report.
        /// </summary>
        private bool _cancellationPending;
        private IUpdateFollowUpAction[] _followUpActions = new IUpdateFollowUpAction[] { };

        /// <summary>
        /// A local date of MinValue is displayed as "---"; other dates are shown as short dates in
        /// the effective UI culture. An update is flagged only when the local date is strictly
        /// earlier than the online date.
        /// </summary>
        public UpdateComponent_FileDownload(string category, Icon icon, string fileName, DateTime localDate, DateTime onlineDate, string serverFileLocation, string targetDirectory
                                          , bool zipped, bool canCancel
                                          , Action detailsHandler = null, params IUpdateFollowUpAction[] followUpActions)
            : base(category
                  , icon
                  , fileName
                  , localDate == DateTime.MinValue ? "---" : DateTimeFomatter.ToShortDateString(localDate, ALDARIOUtilities.Common.EffectiveUICulture)
                  , DateTimeFomatter.ToShortDateString(onlineDate, ALDARIOUtilities.Common.EffectiveUICulture)
                  , detailsHandler != null
                  , (localDate < onlineDate))
        {
            _serverFileLocation = serverFileLocation;
            _zipped = zipped;
            _canCancel = canCancel;
            _targetDirectory = targetDirectory;
            _detailsHandler = detailsHandler;
            _followUpActions = followUpActions;
            _componentDate = onlineDate;
        }

        public override void ShowDetails()
        {
            _detailsHandler.Invoke();
        }

        public override IEnumerable<IUpdateFollowUpAction> Execute()
        {
            var wh = new ManualResetEvent(false);
            var localFileName = Path.GetFileName(_serverFileLocation);
            // A zipped download goes to a temp file first. Otherwise the file is written directly
            // into the target directory under the server file's name.
            var localFile = _zipped ? Path.GetTempFileName() : Path.Combine(_targetDirectory, localFileName);
            
            try
            {
                SetStatusAndMessage(UpdateResources.Status_DownloadingFile, Severity.Information);

                Exception error = null;
                UpdateUtilities.UpdateHelper.DownloadFileFromServerAsync(_serverFileLocation, localFile, (o, ea) =>
                {
                    // The download fills 75% of the bar when unzipping follows; for example, 80%
                    // downloaded shows 60.
                    ProgressPercentage = (int)(ea.ProgressPercentage * (_zipped ? .75 : 1.0));
                    if (_cancellationPending)
                    {
                        ((WebClient)o).CancelAsync();
                    }
                }, (o, ea) =>
                {
                    error = ea.Error;
                    // A cancelled download goes through the same failure path as other errors,
                    // with CancelledByUserException as the reported error.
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

                // The stamp goes on localFile. For a zipped download that is the temp archive, not
                // the extracted files.
                if (_componentDate != DateTime.MinValue)
                {
                    var argDateFile = new FileInfo(localFile);
                    argDateFile.LastWriteTime = _componentDate;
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

                // Extraction progress maps onto 75–100%; for example, 40% extracted gives 75 + 10
                // = 85.
                UnZipFile(localFile, _targetDirectory, true, true, (o, ea) =>
                {
                    ProgressPercentage = 75 + (int)(ea.PercentComplete * .25);
                });
            }

            ProgressPercentage = 100;
            SetStatusAndMessage(UpdateResources.Status_Completed, Severity.Information);
            Status = UpdateStatus.SUCCESS;
            return _followUpActions;
        }

        public override bool CanCancel
        {
            get { return _canCancel; }
        }

        /// <summary>
        /// Sets only the flag that the download's progress callback checks; it takes effect only
        /// when CanCancel allowed it at construction.
        /// </summary>
        public override void Cancel()
        {
            _cancellationPending = true;
        }
    }
}
