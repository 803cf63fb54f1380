/*
 * Hooks into the online layer so that a staged seamless download can run before a login or scout
 * of the active application, when the redundant device's visu redundancy settings ask for it, and
 * so that the download is finished afterwards. OnAllSystemInstancesAvailable subscribes three
 * handlers. OnlineScoutDetected calls StartRedundancyDownload, which prepares the PLC through the
 * nested SeamlessDownload class and records it in a dictionary keyed by application GUID.
 * AfterApplicationDownload2 takes the recorded instance out of that dictionary and runs its
 * finishing phase, which starts the application and switches the PLC back to active.
 * OnDeviceUpdated clears the seamless download flag when it is set on a device outside the HMI
 * category.
 */
using System;
using PELTELOR.ElreVia.RedundancyObject;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.PlcLogicObject;
using PELTELOR.ElreVia.Redundancy.Properties;
using PELTELOR.ElreVia.Redundancy.VisuRedundancy;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Commands;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>
    /// Gekapselte Funktionen für Redundanz-Pluginsystem
    /// </summary>
    [TypeGuid("{C8168FEC-7511-451B-A777-30195C4F91B2}")]
    [SystemInterface("PELTELOR.ElreVia.RedundancyEditor.EventListener")]
    public class EventListener : ISystemInstanceRequiresInitialization
    {
        #region Public delegates

        public delegate void SetNewtaskCallBack(string task);

        #endregion

        #region Singleton

        /// <summary>
        /// Set by the constructor to the first instance created; Singleton returns it, or null
        /// before any instance exists.
        /// </summary>
        static EventListener s_singleton;

        /// <summary>
        /// Instance
        /// </summary>
        internal static EventListener Singleton
        {
            get
            {
                return s_singleton;
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public EventListener()
        {
            // A second construction throws InvalidOnlineConfigException, so the static field keeps
            // referring to the first instance.
            if (null != s_singleton)
            {
                throw new ElreVia.Core.Online.InvalidOnlineConfigException("Only one instance is allowed");
            }
            s_singleton = this;
        }

        /// <summary>
        /// Hookup event handlers from previous created services and
        /// runtime environments.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Subscriptions are made here, after all system instances are reported available,
            // because the handlers depend on the online scout, the online manager and the device
            // manager.
            APEnvironment.OnlineScout.OperationDetected += new EventHandler<OnlineEventArgs2>(OnlineScoutDetected);
            // Closes the sequence started in OnlineScoutDetected by finishing any seamless
            // download recorded for the downloaded application.
            APEnvironment.OnlineMgr.AfterApplicationDownload2 += AfterApplicationDownload2;

            APEnvironment.DeviceMgr.DeviceUpdated += new DeviceEventHandler(OnDeviceUpdated);
        }
        #endregion

        #region Private fields

        /// <summary>
        /// Result codes of SeamlessDownload: zero means success, and ERR_TIMEOUT is what Start and
        /// Finish return when their polling loop runs out of time without a final answer.
        /// </summary>
        private const ushort ERR_OK = 0;
        private const ushort ERR_TIMEOUT = 5;

        /// <summary>
        /// Compared with the first entry of a device's category list: StartRedundancyDownload
        /// requires a match before a seamless download, while OnDeviceUpdated leaves matching
        /// devices alone.
        /// </summary>
        private const int DEVICE_CATEGORY_HMI = 4101;

        /// <summary>
        /// Progress dialog created per attempt in StartRedundancyDownload, handed to
        /// SeamlessDownload for task texts and abort checks, and finished in the finally block
        /// there.
        /// </summary>
        private IProgressCallback2 _progCallback;

        /// <summary>
        /// Seamless downloads whose starting phase succeeded, keyed by application GUID; an entry
        /// lives from a successful Start until AfterApplicationDownload2 removes it and calls
        /// Finish.
        /// </summary>
        private Dictionary<Guid, SeamlessDownload> _seamlessDownloadsActive = new Dictionary<Guid, SeamlessDownload>();

        #endregion

        #region Event handler

        /// <summary>
        /// the event handler function for the OnlineScourDetected event
        /// it is called before the application will be downloaded
        /// it checks if it is possible to use seamless download
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnlineScoutDetected(object sender, OnlineEventArgs2 e)
        {
            // The scout flag is taken from e.Data only when it is a boxed bool; any other payload
            // leaves it false.
            bool scout = false;
            if (e.Data is bool)
            {
                scout = (bool)e.Data;
            }
            // A CancelledByUserException from StartRedundancyDownload is not caught in this
            // handler, so it leaves the handler and reaches the code that raised the event.
            if (e.Cause == OnlineEventCause.BeforeLogin)
            {
                // A BeforeLogin event whose data flag is true skips the check entirely.
                if (scout) return;
                if (!StartRedundancyDownload())
                    return;
            }
            else if (e.Cause == OnlineEventCause.BeforeScout)
            {
                StartRedundancyDownload();
            }

        }

        /// <summary>
        /// this function is called if a online download of the primary project is started and it checks if 
        /// a seamless download is to be executed
        /// the result value false is a vector if a standard download should be executed
        /// </summary>
        /// <returns>true for cancel (only via exception)</returns>
        internal bool StartRedundancyDownload()
        {
            // Starts as true, meaning cancel; each path that lets the normal download go on sets
            // it to false, and any path left at true ends in a thrown CancelledByUserException, so
            // the method only ever returns false.
            bool value = true;
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            Guid gdApplication = primaryProject.ActiveApplication;
            // Any entry left from an earlier attempt for this application is dropped first, so a
            // stale SeamlessDownload is not finished by the next AfterApplicationDownload2.
            _seamlessDownloadsActive.Remove(gdApplication);

            // Find device and guid
            IOnlineApplication onlineApp = APEnvironment.OnlineMgr.GetApplication(gdApplication);
            // Climbs from the application to its first device ancestor; if that read gives no
            // device object, value becomes false and the normal download goes ahead.
            Guid gdDevice = Helper.FindParentDeviceGuid(primaryProject.Handle, onlineApp.ApplicationGuid);
            IMetaObject moDevice = APEnvironment.ObjectMgr.GetObjectToRead(primaryProject.Handle, gdDevice);
            if (moDevice?.Object is IDeviceObject)
            {
                // A missing redundancy object, settings without IRedundancySettings6, or absent
                // visu settings all lead to the else branch that allows the normal download.
                IRedundancyObject5 redundancyObject = GetRedundancyObject(moDevice, primaryProject.Handle);

                if ((redundancyObject?.Settings as IRedundancySettings6)?.VisuSettings is IVisuRedundancySettings visuSettings)
                {
                    if (visuSettings.UseSeamlessDwn)
                    {
                        // With seamless download enabled, only devices in the HMI category
                        // proceed; any other device gets an error message and, with value still
                        // true, the download is cancelled.
                        if ((moDevice.Object as IDeviceObject).DeviceInfo.Categories[0] == DEVICE_CATEGORY_HMI)
                        {
                            _progCallback = APEnvironment.Engine.StartLengthyOperation() as IProgressCallback2;
                            // Made abortable so that SeamlessDownload.TestForAbort can stop its
                            // polling loops with a RedundancyException.
                            _progCallback.Abortable = true;
                            _progCallback.NextTask(Resources.ProgBarSLD, 3, Resources.ProgBarSteps);
                            try
                            {
                                RedundancyState state;
                                SeamlessDownload seamlessDownload = new SeamlessDownload(gdApplication, _progCallback);
                                // The PLC must end up passive. If not, the message shows the
                                // expected Passive text and the state actually read: Yes returns
                                // false so the normal download runs, No throws
                                // CancelledByUserException, which is caught silently below and
                                // leaves value true, so it is thrown again at the end.
                                if (!seamlessDownload.CheckAndPrepareStates(out state))
                                {
                                    if (System.Windows.Forms.DialogResult.Yes == System.Windows.Forms.MessageBox.Show(string.Format(Resources.ErrorSLDState, GetStateDescription(RedundancyState.Passive), GetStateDescription(state)), Resources.Warning, MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                                    {
                                        return false;
                                    }
                                    else
                                    {
                                        throw new CancelledByUserException();
                                    }
                                }
                                // The PLC is put into simulation only after it was confirmed
                                // passive; only a zero result from Start records the instance for
                                // finishing and lets the download proceed.
                                seamlessDownload.SetPlc1ToSimulation();
                                int err;
                                if ((err = seamlessDownload.Start()) == ERR_OK)
                                {
                                    _seamlessDownloadsActive.Add(gdApplication, seamlessDownload);
                                    value = false;
                                }
                                else
                                {
                                    // A non-zero code, such as ERR_TIMEOUT after 5 s, goes into
                                    // the message and value stays true, so the download is
                                    // cancelled.
                                    APEnvironment.MessageService.Error(string.Format(Resources.ErrorSLDSave, err), "StartRedundancyDownload");
                                }

                            }
                            catch (CancelledByUserException)
                            {
                                // Silent cancel...
                            }
                            catch (RedundancyException re)
                            {
                                // Errors from the constructor (device not connected), from
                                // TestForAbort (user abort) and any other exception are reported
                                // and leave value true, so they also cancel the download.
                                APEnvironment.MessageService.Error(re.Message, "StartRedundancyDownload");
                            }
                            catch (System.Exception ex)
                            {
                                APEnvironment.MessageService.Error(ex.Message, "StartRedundancyDownload");
                            }
                            finally
                            {
                                // Runs on every exit from the try block, including the early
                                // return of false after the state prompt.
                                _progCallback.Finish();
                            }
                        }
                        else
                        {
                            APEnvironment.MessageService.Error(Resources.ErrorSLDHmi, "StartRedundancyDownload");
                        }
                    }
                    else
                    {
                        value = false;
                    }
                }
                else
                {
                    value = false;
                }
            }
            else
            {
                value = false;
            }

            if (value)
            {
                // Cancels the pending login or scout by exception, which OnlineScoutDetected
                // passes on to its caller.
                throw new CancelledByUserException();
            }
            return value;
        }

        private void AfterApplicationDownload2(object sender, OnlineEventArgs e)
        {
            // Handled only when both sender and arguments are present; downloads of applications
            // without a recorded entry are ignored.
            if ((e != null) && (sender != null))
            {
                Guid gdApplication = e.GuidObject;
                SeamlessDownload seamlessDownload;
                if (_seamlessDownloadsActive.TryGetValue(e.GuidObject, out seamlessDownload))
                {
                    // Removed before Finish, so a failed or timed-out finish is not run again on a
                    // later download of the same application.
                    _seamlessDownloadsActive.Remove(e.GuidObject);
                    int err;
                    if ((err = seamlessDownload.Finish()) != ERR_OK)
                    {
                        // Finish errors are only reported, since the download itself has already
                        // happened.
                        APEnvironment.MessageService.Error(string.Format(Resources.ErrorSLDFinish, err));
                    }
                }
            }
        }

        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            // Reacts to device updates in any project, reading the object from the project named
            // in the event.
            IMetaObject moNew = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
            if ((moNew != null) && moNew.Object is IDeviceObject)
            {
                // Devices whose first category is HMI keep their setting, because
                // StartRedundancyDownload accepts seamless download only for them.
                if ((moNew.Object as IDeviceObject).DeviceInfo.Categories[0] == DEVICE_CATEGORY_HMI)
                    return;
                    
                IRedundancyObject5 redObj = GetRedundancyObject(moNew, e.ProjectHandle);
                if (redObj is IRedundancyObject5 ro5)
                {
                    if ((ro5.Settings is IRedundancySettings6 redundancySettings6) && (redundancySettings6.VisuSettings is IVisuRedundancySettings visuRedundancySettings))
                    {
                        if (visuRedundancySettings.UseSeamlessDwn)
                        {
                            // All open editors are saved first, then the redundancy object is
                            // opened for modification and its settings are read again from that
                            // writable copy, because the earlier instance came from a read access.
                            APEnvironment.Engine.EditorManager.SaveAllEditors(true);
                            IMetaObject moUpdate = APEnvironment.ObjectMgr.GetObjectToModify(e.ProjectHandle, redObj.MetaObject.ObjectGuid);
                            ro5 = moUpdate.Object as IRedundancyObject5;
                            visuRedundancySettings = (ro5?.Settings as IRedundancySettings6)?.VisuSettings;
                            if (visuRedundancySettings != null)
                            {
                                visuRedundancySettings.UseSeamlessDwn = false;
                                // Writes the object back with the flag cleared, so
                                // StartRedundancyDownload now takes the normal download path for
                                // this device instead of reporting the HMI error.
                                APEnvironment.ObjectMgr.SetObject(moUpdate, true, null);
                            }

                        }
                    }
                }
            }
        }
        #endregion
        #region Private operations

        private IRedundancyObject5 GetRedundancyObject(IMetaObject moDev, int projectHandle)
        {
            // Walks three levels below the device: PLC logic objects, application objects under
            // them, then redundancy objects under those. If several redundancy objects exist, the
            // last one visited is used. Returns null for a non-device, when no redundancy object
            // is found or readable, or when it lacks IRedundancyObject5.
            IRedundancyObject5 ro = null;
            IMetaObjectStub so4Red = null;
            if ((moDev?.Object is IDeviceObject))
            {
                foreach (Guid subGuid in moDev.SubObjectGuids)
                {
                    IMetaObjectStub so = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subGuid);
                    if (typeof(IPlcLogicObject).IsAssignableFrom(so.ObjectType))
                    {
                        foreach (Guid subSubGuid in so.SubObjectGuids)
                        {
                            IMetaObjectStub soSub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subSubGuid);
                            if (typeof(IApplicationObject).IsAssignableFrom(soSub.ObjectType))
                            {
                                foreach (Guid subSubSubGuid in soSub.SubObjectGuids)
                                {
                                    IMetaObjectStub soSubSub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, subSubSubGuid);
                                    if (typeof(IRedundancyObject).IsAssignableFrom(soSubSub.ObjectType))
                                    {
                                        so4Red = soSubSub;
                                    }
                                }
                            }
                        }
                    }
                }
                if (so4Red != null)
                {
                    IMetaObject moRed = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, so4Red.ObjectGuid);
                    if (moRed != null)
                    {
                        ro = moRed.Object as IRedundancyObject5;
                    }
                }
            }
            return ro;
        }

        private string GetStateDescription(RedundancyState state)
        {
            // Both standalone variants share the simulation text, and any state not listed gets
            // the unknown text.
            string stateString;
            switch (state)
            {
                case RedundancyState.Standalone:
                    stateString = Resources.RedundancyStateStandaloneText;
                    break;
                case RedundancyState.Active:
                    stateString = Resources.RedundancyStateActiveText;
                    break;
                case RedundancyState.Passive:
                    stateString = Resources.RedundancyStatePassiveText;
                    break;
                case RedundancyState.PassiveStandalone:
                    stateString = Resources.RedundancyStateSimulationText;
                    break;
                case RedundancyState.ActiveStandalone:
                    stateString = Resources.RedundancyStateSimulationText;
                    break;
                case RedundancyState.BootupErr:
                    stateString = Resources.RedundancyStateBootupErrorText;
                    break;
                case RedundancyState.SynchroErr:
                    stateString = Resources.RedundancyStateSynchroErrorText;
                    break;
                case RedundancyState.CycleErr:
                    stateString = Resources.RedundancyStateCycleErrorText;
                    break;
                case RedundancyState.NotAvailable:

                    stateString = Resources.RedundancyStateComponentNotLoadedText;
                    break;
                case RedundancyState.Startup:
                    stateString = Resources.RedundancyStateStartupText;
                    break;
                case RedundancyState.Synchro:
                    stateString = Resources.RedundancyStateSynchroText;
                    break;
                case RedundancyState.LicenseError:
                    stateString = Resources.RedundancyStateNoLicenseText;
                    break;
                default:
                    stateString = Resources.RedundancyStateUnknownText;
                    break;
            }
            return stateString;
        }

        #endregion
        #region Private class definitions
        /// <summary>
        /// Drives one seamless download over the device's online connection in phases:
        /// CheckAndPrepareStates makes the PLC passive, SetPlc1ToSimulation and Start run the
        /// starting phase before the download, and Finish runs the finishing phase after it. Each
        /// poll uses a fresh RedundancyServiceHandler, and the progress dialog is checked for an
        /// abort between polls.
        /// </summary>
        private class SeamlessDownload
        {
            readonly IOnlineApplication _onlineApp;
            readonly IOnlineDevice23 _onlineDevice;
            /// <summary>
            /// Found by climbing from the application to its device, and also passed to each switch
            /// command.
            /// </summary>
            Guid _deviceGuid;
            readonly IProgressCallback2 _callback;

            internal SeamlessDownload(Guid gdApplication, IProgressCallback2 callback)
            {
                this._callback = callback;
                _onlineApp = APEnvironment.OnlineMgr.GetApplication(gdApplication);
                _deviceGuid = Helper.FindParentDeviceGuid(APEnvironment.Engine.Projects.PrimaryProject.Handle, _onlineApp.ApplicationGuid);

                _onlineDevice = APEnvironment.OnlineMgr.GetOnlineDevice(_deviceGuid) as IOnlineDevice23;

                // Throws when an online device is found but not connected; when no IOnlineDevice23
                // is found, the lifted comparison with false is not true and construction
                // succeeds.
                if ((_onlineDevice?.IsConnected) == false)
                {
                    throw new RedundancyException(Resources.ErrorSLDNotConn);
                }
            }

            internal bool CheckAndPrepareStates(out RedundancyState state)
            {
                bool value = true;
                _callback?.TaskProgress(Resources.ProgBarSLDSwitch);
                // 1
                TestForAbort();
                // An Active PLC is switched to passive and the switch is polled for up to 10 s;
                // the state is then read again, so the out value holds the latest reading, which
                // the caller shows when it is not Passive.
                state = GetPlc1State();
                if (state == RedundancyState.Active)
                {
                    ExecuteSimpleCommandByGuid(SwitchActiveToPassiveCommand.TypeGuid, _deviceGuid);
                    IsSwitched();
                }
                state = GetPlc1State();
                if (state != RedundancyState.Passive)
                {
                    value = false;
                }
                return value;
            }

            internal int Start()
            {
                // Starts at ERR_TIMEOUT so that leaving the loop by elapsed time reports a
                // timeout. Example: if the device answers CallAgain on every poll for 5000 ms, 5
                // is returned; if it answers CallAgain twice and then done with error 0, the third
                // poll ends the loop with 0; a non-zero error ends it at once with that code.
                int err = ERR_TIMEOUT;

                _callback?.TaskProgress(Resources.ProgBarSLDSave);
                // 1.3
                TestForAbort();
                DateTime now = DateTime.UtcNow;
                while ((DateTime.UtcNow - now).TotalMilliseconds < 5000) // 5s
                {
                    IRedundancySeamlessEventsResult result = SeamlessDownloadStepStarting();
                    if (result.Error != ERR_OK)
                    {
                        err = result.Error;
                        break;
                    }
                    if (!result.CallAgain)
                    {
                        err = ERR_OK;
                        break;
                    }
                    // DoEvents keeps the user interface, including the abort button of the
                    // progress dialog, responsive between polls, which are spaced about 10 ms
                    // apart.
                    Application.DoEvents();
                    Thread.Sleep(10);
                    TestForAbort();
                }

                return err;
            }

            internal int Finish()
            {

                // Same polling scheme and 5 s limit as Start, applied to the finishing step after
                // the download.
                int err = ERR_TIMEOUT;
                _callback?.TaskProgress(Resources.ProgBarSLDRead);
                // 3
                TestForAbort();
                DateTime now = DateTime.UtcNow;
                while ((DateTime.UtcNow - now).TotalMilliseconds < 5000) // 5s  
                {
                    IRedundancySeamlessEventsResult result = SeamlessDownloadStepFinishing();
                    if (result.Error != ERR_OK)
                    {
                        err = result.Error;
                        break;
                    }
                    if (!result.CallAgain)
                    {
                        err = ERR_OK;
                        break;
                    }
                    Application.DoEvents();
                    Thread.Sleep(10);
                    TestForAbort();
                }
                // The application is started and the PLC switched from simulation back to active
                // only after a successful finishing phase; on an error or timeout both steps are
                // skipped.
                if (err == ERR_OK)
                {
                    // 4, 5
                    _onlineApp.Start();
                    ExecuteSimpleCommandByGuid(SwitchSimulationToActiveCommand.TypeGuid, _deviceGuid);
                }
                return err;
            }

            private void IsSwitched()
            {
                // Polls for up to 10 s until the device stops asking to be called again or reports
                // an error; nothing is returned, so CheckAndPrepareStates judges success by
                // reading the state afterwards.
                DateTime now = DateTime.UtcNow;
                while ((DateTime.UtcNow - now).TotalMilliseconds < 10000) // 10s  
                {
                    IRedundancySeamlessEventsResult result = SeamlessDownloadStepSwitched();
                    if (result.CallAgain == false || result.Error != 0)
                    {
                        break;
                    }
                    Application.DoEvents();
                    Thread.Sleep(10);
                    TestForAbort();

                }
            }

            private void TestForAbort()
            {
                // A user abort in the progress dialog becomes a RedundancyException, which
                // StartRedundancyDownload reports.
                if (_callback?.Aborting == true)
                {
                    throw new RedundancyException(Resources.ErrorSLDAbort);
                }
            }

            private IRedundancySeamlessEventsResult SeamlessDownloadStepStarting()
            {
                RedundancyServiceHandler r = new RedundancyServiceHandler(_onlineDevice);
                // Begin/End asynchronous pattern: when the call does not complete synchronously,
                // the UI thread spins on DoEvents until IsCompleted before calling End.
                IAsyncResult result = r.BeginSeamlessDownloadStarting(null, null);
                if (!result.CompletedSynchronously)
                {
                    while (!result.IsCompleted)
                    {
                        Application.DoEvents();
                    }
                }
                return r.EndSeamlessDownloadStarting(result);
            }

            private IRedundancySeamlessEventsResult SeamlessDownloadStepFinishing()
            {
                RedundancyServiceHandler r = new RedundancyServiceHandler(_onlineDevice);
                IAsyncResult result = r.BeginSeamlessDownloadFinishing(null, null);
                if (!result.CompletedSynchronously)
                {
                    while (!result.IsCompleted)
                    {
                        Application.DoEvents();
                    }
                }
                return r.EndSeamlessDownloadFinishing(result);
            }

            private IRedundancySeamlessEventsResult SeamlessDownloadStepSwitched()
            {
                RedundancyServiceHandler r = new RedundancyServiceHandler(_onlineDevice);
                IAsyncResult result = r.BeginSeamlessDownloadSwitched(null, null);
                if (!result.CompletedSynchronously)
                {
                    while (!result.IsCompleted)
                    {
                        Application.DoEvents();
                    }
                }
                return r.EndSeamlessDownloadSwitched(result);
            }

            private RedundancyState GetPlc1State()
            {
                // Reads the PLC's current redundancy state with the same wait pattern as the
                // seamless steps.
                RedundancyServiceHandler r = new RedundancyServiceHandler(_onlineDevice);
                IAsyncResult result = r.BeginReadRedundancyState(null, null);
                if (!result.CompletedSynchronously)
                {
                    while (!result.IsCompleted)
                    {
                        Application.DoEvents();
                    }
                }
                return r.EndReadRedundancyState(result);
            }

            internal void SetPlc1ToSimulation()
            {
                ExecuteSimpleCommandByGuid(SwitchPassiveToSimulationCommand.TypeGuid, _deviceGuid);
            }


            private void ExecuteSimpleCommandByGuid(Guid gdCommand, Guid gdDevice)
            {
                // Looks up the command by its type GUID and runs it in batch mode with the device
                // GUID string as the only argument.
                IStandardCommand command = APEnvironment.Engine.CommandManager.GetCommand(gdCommand) as IStandardCommand;
                command.ExecuteBatch(new string[] { gdDevice.ToString() });
            }
        }
        #endregion
    }
}
