/*
 * Runs a parameter-list upload or download as a client of the shared communication scheduler, one
 * entry at a time. StartUpload or StartDownload registers the helper, can lock the channels of
 * each device the list references, and moves to an active state. The scheduler then pulls requests
 * through GetNextRequest and passes results to HandleResponse. Only one request is outstanding at
 * a time: _requestPending blocks new requests until a response arrives. CurrentUpDownloadIndex
 * advances on success, on a skipped entry or when a delay entry's handler completes, and failed
 * responses go to the UI thread for silent retries or a question dialog.
 */
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using static PELTELOR.ElreVia.Core.SystemInstances; using PELTELOR.ElreVia.Core;
using ALDARIO.Combivis.Base.Communication;
using ALDARIO.Combivis.Base.Communication.CommDeviceFinder;
using ALDARIO.Combivis.Base.ParameterList;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.ParameterModel;
using ALDARIO.ParameterModel;
using ALDARIO.Utilities;
using System;
using System.Collections.Generic;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities; using ALDARIO.Combivis.Utilities;
using PELTELOR.ElreVia.DeviceObject;

namespace ALDARIO.Combivis.Base.ParameterList.UpDownload
{
    [TypeGuidAttribute("{FA4DA890-17ED-40A3-A1F5-9EB7F8CD213D}")]
    internal class UpDownloadHelper : IKEBCommClient, IUpDownloadHelper, IDisposable
    {
        /// <summary>
        /// Static, so one lock serialises GetNextRequest and HandleResponse across every instance
        /// of this helper, not just within one.
        /// </summary>
        private static readonly object SEMAPHORE_UPDOWNLOAD = new object();

        private UpDownloadState _upDownloadState = UpDownloadState.Idle;
        private List<IParameterListEntry> _parameters = new List<IParameterListEntry>();

        /// <summary>
        /// Used only to tag log messages with the project and object set through SetObjectInfo; -1
        /// and Guid.Empty until then.
        /// </summary>
        private int _projectHandle = -1;
        private Guid _objectGuid = Guid.Empty;
        /// <summary>
        /// Counts silent retries for the error codes listed in handleErrorResponse; reset to 0 at
        /// each start and whenever an error falls through to the ignore or dialog handling.
        /// </summary>
        private int _commRetryCount = 0;
        /// <summary>
        /// Index returned by the scheduler's RegisterClient; -1 means not registered, and each
        /// unregister path sets it back to -1 so the same index is not unregistered twice.
        /// </summary>
        private int _commClientIndex = -1;
        /// <summary>
        /// Position in _parameters of the entry being processed; once it reaches Count the run
        /// finishes.
        /// </summary>
        private int _currentUpDownloadIndex = -1;
        /// <summary>
        /// Set when the user chooses Ignore all; later errors are then logged and skipped without a
        /// dialog until the next start or Abort.
        /// </summary>
        private bool _ignoreAll = false;

        /// <summary>
        /// True between handing a request to the scheduler and receiving its response, so at most
        /// one request per helper is in flight.
        /// </summary>
        private bool _requestPending = false;

        /// <summary>
        /// Decides whether the error dialog offers the Ignore all choice.
        /// </summary>
        private bool _allowIgnore = true;

        /// <summary>
        /// Processes delay entries; it reports progress via PropertyChanged and raises Completed to
        /// move the index past the delay.
        /// </summary>
        private UpDownloadDelayEntryHandler _specialEntryHandler = new UpDownloadDelayEntryHandler();

        public UpDownloadHelper()
        {
            _specialEntryHandler.PropertyChanged += _specialEntryHandler_PropertyChanged;
            _specialEntryHandler.Completed += _specialEntryHandler_Completed;
        }

        /// <summary>
        /// Same unregistration as Dispose, for a helper that is collected while still registered.
        /// </summary>
        ~UpDownloadHelper()
        {
            if (_commClientIndex >= 0)
            {
                ALDARIOCommScheduler.SINGLETON.UnRegisterClient(_commClientIndex);
                _commClientIndex = -1;
            }
        }

        public List<IParameterListEntry> Entries
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        /// <summary>
        /// The setter raises a status event only on a real change, so each increment made through
        /// this property is reported to listeners.
        /// </summary>
        private int CurrentUpDownloadIndex
        {
            get { return _currentUpDownloadIndex; }
            set
            {
                if (_currentUpDownloadIndex != value)
                {
                    _currentUpDownloadIndex = value;
                    informStatusChanged();
                }
            }
        }

        private bool isRunningState(UpDownloadState state)
        {
            return state == UpDownloadState.UploadActive || state == UpDownloadState.DownloadActive;
        }

        /// <summary>
        /// Entering an active state from a non-active one tells the scheduler an up/download
        /// started, and leaving the active states tells it one ended; switching directly between
        /// upload and download sends neither. The event fires after the field is updated, so
        /// listeners see the new state.
        /// </summary>
        private UpDownloadState UpDownloadState
        {
            get { return _upDownloadState; }
            set
            {
                if (_upDownloadState != value)
                {
                    if (isRunningState(value) && !isRunningState(_upDownloadState))
                    {
                        //a download/upload was started. inform the ALDARIOCommScheduler, that we want to ignore new scope/upDownload attemps!
                        ((IKEBCommScheduler2)ALDARIOCommScheduler.SINGLETON).InformScopeOrUpDownloadStart();
                    }
                    else if (isRunningState(_upDownloadState) && !isRunningState(value))
                    {
                        //a download/upload was ended. inform the ALDARIOCommScheduler, that we want to allow new scope/upDownload attemps!
                        ((IKEBCommScheduler2)ALDARIOCommScheduler.SINGLETON).InformScopeOrUpDownloadEnd();
                    }

                    _upDownloadState = value;
                    informStatusChanged();
                }
            }
        }

        private void _specialEntryHandler_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            informStatusChanged();
        }

        private void informStatusChanged()
        {
            OnStateOrProgressChanged(_upDownloadState, _currentUpDownloadIndex, _parameters.Count,
                _specialEntryHandler.UpDownloadEntryState, _specialEntryHandler.DelayTime,
                _specialEntryHandler.ExpiredDelayTime);
        }

        public event EventHandler<UpDownloadStateEventArgs> StateOrProgressChanged;
        private void OnStateOrProgressChanged(UpDownloadState state, int currentIndex, int paraCount, UpDownloadEntryState entryState, int delayTime = 0, int expiredDelayTime = 0)
        {
            if (StateOrProgressChanged != null)
            {
                StateOrProgressChanged(this, new UpDownloadStateEventArgs(state, currentIndex, paraCount, entryState, delayTime, expiredDelayTime));
            }
        }

        public bool AllowIgnore
        {
            get { return _allowIgnore; }
            set { _allowIgnore = value; }
        }

        public void StartUpload(bool lockChannels)
        {
            // Both starts reject a second run while one is active; a helper in Finished, Aborted
            // or Idle may be started again.
            if (UpDownloadState == UpDownloadState.UploadActive || UpDownloadState == UpDownloadState.DownloadActive)
                throw new InvalidOperationException("Up/Download already in progress!");

            _commRetryCount = 0;
            // Set through the field so no event fires here; the state change below reports index 0
            // together with the new state.
            _currentUpDownloadIndex = 0;
            _ignoreAll = false;

            // A registration left over from an earlier run is reused; otherwise a new client index
            // is obtained.
            if (_commClientIndex < 0)
            {
                _commClientIndex = ALDARIOCommScheduler.SINGLETON.RegisterClient(this);
            }

            // Locks each distinct device channel referenced in the list for this client before
            // requests start flowing.
            if (lockChannels)
            {
                foreach (ushort devRef in getExistingDevRefs())
                {
                    ALDARIOCommScheduler.SINGLETON.LockChannel(_commClientIndex, devRef);
                }
            }

            UpDownloadState = UpDownloadState.UploadActive;
        }

        /// <summary>
        /// Mirrors StartUpload but sets DownloadActive, so getNextRequest_internal builds write
        /// requests instead of read requests.
        /// </summary>
        public void StartDownload(bool lockChannels)
        {
            if (UpDownloadState == UpDownloadState.UploadActive || UpDownloadState == UpDownloadState.DownloadActive)
                throw new InvalidOperationException("Up/Download already in progress!");

            _commRetryCount = 0;
            _currentUpDownloadIndex = 0;
            _ignoreAll = false;

            if (_commClientIndex < 0)
            {
                _commClientIndex = ALDARIOCommScheduler.SINGLETON.RegisterClient(this);
            }

            if (lockChannels)
            {
                foreach (ushort devRef in getExistingDevRefs())
                {
                    ALDARIOCommScheduler.SINGLETON.LockChannel(_commClientIndex, devRef);
                }
            }

            UpDownloadState = UpDownloadState.DownloadActive;
        }

        /// <summary>
        /// Returns each non-negative device reference once, in list order; a null or empty Entries
        /// gives an empty list. For references 2, 2, -1, 5 the result is 2, 5.
        /// </summary>
        private List<ushort> getExistingDevRefs()
        {
            List<ushort> devRefs = new List<ushort>();

            if (Entries != null)
            {
                foreach (IParameterListEntry entry in Entries)
                {
                    if (entry.DeviceReference >= 0 && !devRefs.Contains(Convert.ToUInt16(entry.DeviceReference)))
                    {
                        devRefs.Add(Convert.ToUInt16(entry.DeviceReference));
                    }
                }
            }

            return devRefs;
        }

        /// <summary>
        /// Unregisters first, then sets Aborted, which tells the scheduler the run ended if it was
        /// active; clearing _requestPending and _ignoreAll leaves the helper ready for a new start.
        /// </summary>
        public void Abort()
        {
            if (_commClientIndex >= 0)
            {
                ALDARIOCommScheduler.SINGLETON.UnRegisterClient(_commClientIndex);
                _commClientIndex = -1;
            }

            UpDownloadState = UpDownloadState.Aborted;
            _requestPending = false;
            _ignoreAll = false;
        }

        /// <summary>
        /// Only supplies the project handle and object Guid attached to log messages.
        /// </summary>
        public void SetObjectInfo(int projectHandle, Guid objectGuid)
        {
            _projectHandle = projectHandle;
            _objectGuid = objectGuid;
        }

        /// <summary>
        /// During upload, readable parameters are read from the device, while write-only CAN-direct
        /// parameters are written with their offline value instead; any other access mode returns
        /// null, which makes getNextRequest_internal skip the entry.
        /// </summary>
        public static IKEBDeviceParameterCommRequest GenerateUploadRequest(IDefaultParameterListEntry parameterEntry)
        {
            switch (parameterEntry.AccessMode)
            {
                case ParameterAccessModes.ReadWrite:
                case ParameterAccessModes.ReadOnly:
                    return parameterEntry.ListParameter.GetReadRequest();
                case ParameterAccessModes.WriteOnly_CANDirect:
                    return parameterEntry.ListParameter.CreateWriteRequest(parameterEntry.OfflineValue);
            }
            return null;
        }

        /// <summary>
        /// Only writable modes produce a write of the offline value; ReadOnly and other modes
        /// return null and the entry is skipped, so a download sends nothing for read-only
        /// parameters.
        /// </summary>
        public static IKEBDeviceParameterCommRequest GenerateDownloadRequest(IDefaultParameterListEntry parameterEntry)
        {
            switch (parameterEntry.AccessMode)
            {
                case ParameterAccessModes.ReadWrite:
                case ParameterAccessModes.ReadWrite_CANDirect:
                case ParameterAccessModes.WriteOnly_CANDirect:
                    return parameterEntry.ListParameter.CreateWriteRequest(parameterEntry.OfflineValue);
            }

            return null;
        }

        /// <summary>
        /// A delay entry has no device request, so the index advances only when the delay handler
        /// reports completion.
        /// </summary>
        private void _specialEntryHandler_Completed(object sender, EventArgs e)
        {
            CurrentUpDownloadIndex++;
        }

        #region error_handling
        /// <summary>
        /// Looks up the device by reference in the primary project to name it in the message,
        /// falling back to rsUnknown when no device or metadata is found.
        /// </summary>
        public UpDownloadErrorAnswer AskUser(IKEBDeviceParameter errorPara, int commErrorCode, bool allowIgnore)
        {
            ALDARIODialogResult result = ALDARIODialogResult.Yes;
            string deviceName = Resources.rsUnknown;
            IDeviceObject deviceObject = ALDARIOUtilities.ObjectAndDeviceTreeHelper.GetDeviceObjectForDeviceReference((ushort)errorPara.DeviceReference, SystemInstances.Engine.Projects.PrimaryProject.Handle);

            if (deviceObject != null && deviceObject.MetaObject != null)
            {
                deviceName = deviceObject.MetaObject.Name;
            }

            // The Ignore all button is offered only when allowIgnore is true.
            result = ALDARIODialogs.Show(SystemInstances.FrameForm, allowIgnore ? ALDARIODialogType.YesNoCancelIgnoreAll : ALDARIODialogType.YesNoCancel, Resources.rsError, String.Format(Resources.rsCommErrorQuestion, CommErrorCodeHelper.GetErrorString(commErrorCode), errorPara.XML_Parameter.FullName, errorPara.DeviceReference, deviceName, errorPara.XML_Parameter.Address), ALDARIODialogImage.Error);

            // Yes maps to Retry, No to aborting, Cancel to skipping this parameter, and Ignore all
            // to skipping all further failing parameters; any other result throws.
            switch (result)
            {
                case ALDARIODialogResult.Yes:
                    return UpDownloadErrorAnswer.Retry;
                case ALDARIODialogResult.No:
                    return UpDownloadErrorAnswer.AbortUpDownload;
                case ALDARIODialogResult.Cancel:
                    return UpDownloadErrorAnswer.IgnoreParameter;
                case ALDARIODialogResult.IgnoreAll:
                    return UpDownloadErrorAnswer.IgnoreAll;
                default:
                    throw new Exception("Unexpected return-value from questionBox");
            }
        }
        #endregion

        #region IKEBCommClient members

        public IKEBCommRequest GetNextRequest()
        {
            lock (SEMAPHORE_UPDOWNLOAD)
            {
                // Marks a request as pending only when one is actually returned, so a null answer
                // lets the scheduler ask again on a later poll.
                IKEBCommRequest request = getNextRequest_internal();
                if (request != null)
                {
                    _requestPending = true;
                }
                return request;
            }
        }

        private IKEBCommRequest getNextRequest_internal()
        {
            // While a response is outstanding no further request is produced, which keeps one
            // transaction per helper in flight and lets a failed one be rebuilt for a retry.
            if (_requestPending)
                return null;

            if (UpDownloadState != UpDownloadState.DownloadActive && UpDownloadState != UpDownloadState.UploadActive)
                return null;

            // An index in range produces work; once the index reaches the list size, the else
            // branch ends the run.
            if (CurrentUpDownloadIndex >= 0 && CurrentUpDownloadIndex < _parameters.Count)
            {
                switch (UpDownloadState)
                {
                    case UpDownloadState.Aborted:
                        return null; //no more requests
                    case UpDownloadState.Finished:
                        return null; //no more requests
                    case UpDownloadState.Idle:
                        return null; //no requests at the moment
                    case UpDownloadState.DownloadActive:
                        IParameterListEntry downloadEntry = _parameters[CurrentUpDownloadIndex];
                        IDefaultParameterListEntry downloadParaEntry = downloadEntry as IDefaultParameterListEntry;
                        // Non-parameter entries send nothing: delay entries go to the delay
                        // handler, which advances the index when done, and any other kind, such as
                        // an empty line, is skipped at once.
                        if (downloadParaEntry == null)
                        {
                            IDelayParameterListEntry downloadSpecialEntry = downloadEntry as IDelayParameterListEntry;
                            if (downloadSpecialEntry != null)
                            {
                                _specialEntryHandler.HandleEntry(downloadSpecialEntry);
                                return null;
                            }
                            else
                            {
                                CurrentUpDownloadIndex++;
                                return null;
                            }
                        }
                        // Resets the delay fields so the progress event shows a normal parameter
                        // rather than leftover delay times.
                        _specialEntryHandler.DelayTime = 0;
                        _specialEntryHandler.ExpiredDelayTime = 0;
                        _specialEntryHandler.UpDownloadEntryState = UpDownloadEntryState.Parameter;
                        IKEBDeviceParameterCommRequest writeRequest = GenerateDownloadRequest(downloadParaEntry);
                        // A null request means the access mode does not allow this direction; the
                        // index advances and nothing is sent on this poll.
                        if (writeRequest == null)
                            CurrentUpDownloadIndex++;
                        return writeRequest;
                    // Same flow as the download branch, but requests come from
                    // GenerateUploadRequest: reads, or writes for write-only CAN-direct entries.
                    case UpDownloadState.UploadActive:
                        IParameterListEntry uploadEntry = _parameters[CurrentUpDownloadIndex];
                        IDefaultParameterListEntry uploadParaEntry = uploadEntry as IDefaultParameterListEntry;
                        if (uploadParaEntry == null)
                        {
                            IDelayParameterListEntry uploadSpecialEntry = uploadEntry as IDelayParameterListEntry;
                            if (uploadSpecialEntry != null)
                            {
                                _specialEntryHandler.HandleEntry(uploadSpecialEntry);
                                return null;
                            }
                            else
                            {
                                CurrentUpDownloadIndex++;
                                return null;
                            }
                        }
                        _specialEntryHandler.DelayTime = 0;
                        _specialEntryHandler.ExpiredDelayTime = 0;
                        _specialEntryHandler.UpDownloadEntryState = UpDownloadEntryState.Parameter;
                        IKEBDeviceParameterCommRequest readRequest = GenerateUploadRequest(uploadParaEntry);
                        if (readRequest == null)
                            CurrentUpDownloadIndex++;
                        return readRequest;
                    default:
                        return null;
                }
            }
            else //no more requests to send
            {
                // Reached when the list is empty or every entry has been processed; releasing the
                // client and setting Finished reports the end of the run to the scheduler.
                if (_commClientIndex >= 0)
                {
                    ALDARIOCommScheduler.SINGLETON.UnRegisterClient(_commClientIndex);
                    _commClientIndex = -1;
                }

                UpDownloadState = UpDownloadState.Finished;

                return null;
            }
        }

        public void HandleResponse(IKEBCommResponse response)
        {
            lock (SEMAPHORE_UPDOWNLOAD)
            {
                try
                {
                    // Responses that arrive after Abort or Finished are dropped; the finally block
                    // still clears _requestPending.
                    if (UpDownloadState != UpDownloadState.DownloadActive && UpDownloadState != UpDownloadState.UploadActive)
                    {
                        //when this UpDownload is not active, we do not have to handle a response!
                        return;
                    }

                    // A result code of 0 counts as success.
                    if (response.ResultCode == 0)
                    {
                        // Only a read during upload carries data; a write, including a CAN-direct
                        // write during upload, just advances.
                        if (response.Request.Type == TransactionType.ReadService && UpDownloadState == UpDownloadState.UploadActive)
                        {
                            //we got a response for an up-transaction. copy the received data to the list entry
                            IDefaultParameterListEntry uploadedPara = _parameters[CurrentUpDownloadIndex] as IDefaultParameterListEntry;
                            if (uploadedPara != null)
                            {
                                // Stores the first received value, sign-corrected from the
                                // parameter's definition, as the entry's new offline value.
                                uploadedPara.OfflineValue = ALDARIOParameterAlgorithms.SignCorrectedValue(uploadedPara.ListParameter.XML_Parameter, response.ReceivedData[0]);
                            }
                        }

                        //continue with the next entry
                        CurrentUpDownloadIndex++;

                        // Finishing here as well as in getNextRequest_internal sets Finished right
                        // after the last response, without waiting for another poll.
                        if (CurrentUpDownloadIndex >= _parameters.Count)
                        {
                            if (_commClientIndex >= 0)
                            {
                                ALDARIOCommScheduler.SINGLETON.UnRegisterClient(_commClientIndex);
                                _commClientIndex = -1;
                            }

                            UpDownloadState = UpDownloadState.Finished;

                            return;
                        }
                    }
                    else
                    {
                        // Errors are handled synchronously on the UI thread because they may show
                        // a dialog; the lock stays held until that returns.
                        SystemInstances.FrameForm.Invoke(new HandleResponseDelegate(handleErrorResponse), response);
                    }
                }
                finally
                {
                    // Cleared in every case, so the next poll can send the next entry or rebuild
                    // the same one for a retry.
                    _requestPending = false;
                }
            }
        }

        /// <summary>
        /// Decides what to do with a failed transaction; any path that leaves the index unchanged
        /// makes the next poll request the same entry again.
        /// </summary>
        private void handleErrorResponse(IKEBCommResponse response)
        {
            //workaround: do not handle cancellations by user!
            if (response.ResultCode == 6)
                return;

            //continue (automatically) if a communication error occurred!
            if (response.ResultCode == -10 || response.ResultCode == 1
                || response.ResultCode == -107 || response.ResultCode == 5)
            {
                // Up to five silent retries: with the counter at 0 to 4 the method returns and the
                // same entry is re-sent; at 5 the error falls through to the ignore or dialog
                // handling.
                if (_commRetryCount < 5)
                {
                    _commRetryCount++;
                    return;
                }
            }

            // Only parameter entries produce requests, so the current entry is expected to be a
            // default entry here.
            IDefaultParameterListEntry parameterEntry = _parameters[CurrentUpDownloadIndex] as IDefaultParameterListEntry;
            // Reset so the next failing entry gets its own set of silent retries.
            _commRetryCount = 0;

            // After Ignore all, each failure is logged as a warning and the entry is skipped
            // without asking.
            if (_ignoreAll)
            {
                ALDARIOUtilities.MessageHandler.LogMessage(
                    String.Format(Resources.rsUpDownloadErrorIgnored, CommErrorCodeHelper.GetErrorString(response.ResultCode), getCurrentActionString(), getParaDisplayName(parameterEntry.ListParameter)),
                    Severity.Warning, _projectHandle, _objectGuid, parameterEntry.PositionID);

                CurrentUpDownloadIndex++;
                return;
            }

            UpDownloadErrorAnswer answer = AskUser(parameterEntry.ListParameter, response.ResultCode, AllowIgnore);

            switch (answer)
            {
                case UpDownloadErrorAnswer.AbortUpDownload:
                    // The action text is read before Abort, because Abort sets the state to
                    // Aborted and getCurrentActionString would then return the download text.
                    string currentAction = getCurrentActionString();
                    Abort();
                    ALDARIOUtilities.MessageHandler.LogMessage(
                        String.Format(Resources.rsUpDownloadAborted, currentAction),
                        Severity.Error, _projectHandle, _objectGuid, parameterEntry.PositionID);
                    break;
                // The index stays put and the cleared pending flag makes the next poll re-send the
                // same request.
                case UpDownloadErrorAnswer.Retry: //retry was done automatically
                    break;
                case UpDownloadErrorAnswer.IgnoreParameter:
                    ALDARIOUtilities.MessageHandler.LogMessage(
                     String.Format(Resources.rsUpDownloadErrorIgnored, CommErrorCodeHelper.GetErrorString(response.ResultCode), getCurrentActionString(), getParaDisplayName(parameterEntry.ListParameter)),
                     Severity.Warning, _projectHandle, _objectGuid, parameterEntry.PositionID);

                    CurrentUpDownloadIndex++;
                    break;
                // Like IgnoreParameter, but also sets _ignoreAll so later failures skip the
                // dialog.
                case UpDownloadErrorAnswer.IgnoreAll:
                    _ignoreAll = true;
                    ALDARIOUtilities.MessageHandler.LogMessage(
                       String.Format(Resources.rsUpDownloadErrorIgnored, CommErrorCodeHelper.GetErrorString(response.ResultCode), getCurrentActionString(), getParaDisplayName(parameterEntry.ListParameter)),
                       Severity.Warning, _projectHandle, _objectGuid, parameterEntry.PositionID);

                    CurrentUpDownloadIndex++;
                    break;
                default:
                    break;
            }
        }

        private string getParaDisplayName(IKEBDeviceParameter para)
        {
            return para.XML_Parameter.FullName;
        }

        /// <summary>
        /// Any state other than UploadActive yields the download text, including after Abort.
        /// </summary>
        private string getCurrentActionString()
        {
            if (UpDownloadState == UpDownloadState.UploadActive)
                return Resources.rsUpload;
            else
                return Resources.rsDownload;
        }
        #endregion

        /// <summary>
        /// Only releases the scheduler registration; a later start registers the helper again.
        /// </summary>
        public void Dispose()
        {
            if (_commClientIndex >= 0)
            {
                ALDARIOCommScheduler.SINGLETON.UnRegisterClient(_commClientIndex);
                _commClientIndex = -1;
            }
        }
    }
}
