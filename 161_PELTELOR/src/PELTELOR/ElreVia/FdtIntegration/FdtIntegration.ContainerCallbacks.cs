/*
 * The class implements the container side of the FDT callbacks that DTMs call into. It opens a
 * DTM's UI function inside the device editor, runs at most one progress display at a time, and
 * filters and forwards log and audit events. It also hands out project and catalog records keyed
 * by project GUID, and reacts to DTM list events such as download and upload finished, parameter
 * changed, state changed, error, navigation, print and progress. Handlers share
 * `_dtmIdToObjectGuid`, which maps DTM ids to device object GUIDs, along with `_editedDtms`,
 * `_projectRecords` and `_progress`. Progress must follow `ShowProgress`, then `UpdateProgress`,
 * then `Dispose`, and each Subscribe method is mirrored by its Unsubscribe method.
 */
using System;
using System.Windows.Forms;
using System.Xml;
using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;


using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Engine;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Views; // NOTE: Yes, we really need this namespace!
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.DeviceScan;

using PELTELOR.ElreVia.LogicalView;
using PELTELOR.ElreVia.DeviceObject;

using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Controls.ValueConverters;

using PELTELOR.ElreVia.Utilities;

using PELTELOR.ElreVia.DeviceEditor;

using PELTELOR.ElreVia.OnlineUI;

using PELTELOR.ElreVia.ProjectArchive;

using PELTELOR.ElreVia.RuntimeFrame;

using PELTELOR.ElreVia.FdtCommunicationManager;

using Fdt;
using Fdt.Dtm.Functions;
using Fdt.DataTypes;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Xml;
using Fdt.Classes;
using Fdt.Frame.Ui;
using ImportExportFunctions = OEMFDTContainer.Runtime.ImportExportFunctions;

using PELTELOR.ElreVia.UserManagement;

using PELTELOR.ElreVia.FdtOemFrameManager;
using OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility;

namespace PELTELOR.ElreVia.FdtIntegration
{
    /// <summary>
    /// Implements the FDT Frame Environment Interface.
    /// </summary>
    public partial class FdtIntegration : IFdtIntegration7, IFdtIntegration6, IFdtIntegration5, IFdtIntegration4, IFdtIntegration3, IFdtIntegration2, IFdtIntegration,
        OEMFDTContainer.Runtime.Callbacks.IEnvironment, OEMFDTContainer.Runtime.Callbacks.IEnvironmentGui, OEMFDTContainer.Runtime.Callbacks.ILogEventListener,
        OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDBAdapter, OEMFDTContainer.Runtime.Callbacks.IDBAdapter2,
        IDtmImportExport, IProgressUi, IDisposable
    {
        /// <summary>
        /// Returns the host control that shows the requested UI function of a DTM. It reuses a
        /// control already open in an editor view, or else adds a new function tab. The caller's
        /// callback is attached to whichever control is returned. The result is null when the
        /// function id is not an integer, the DTM has no device object, no frame exists, the lock
        /// fails or no tab can be built.
        /// </summary>
        public IEnvironmentWindow OpenWindow(string stDtmId, string stCaption, string stFunctionId, bool isDefaultOfflineWindow, bool isDefaultOnlineWindow, bool captionIsApplicationId, bool sizable, IEnvironmentWindowCallback callback)
        {
            int nFunctionId = -1;
            // The function id arrives as text and must parse as an integer: "3" becomes 3, while
            // "abc" skips everything and ends in the final null.
            if (int.TryParse(stFunctionId, out nFunctionId))
            {
                // `Guid.Empty` means the DTM id has no known device object, so there is nothing to
                // open an editor for.
                Guid objectGuid = this.GetDeviceObjectGuid(stDtmId);
                if (objectGuid == Guid.Empty || APEnvironment.Engine.Frame == null)
                    return null;

                if (captionIsApplicationId)
                {
                    // Here the caption holds an application id, so it is replaced by the display
                    // name that `FdtHelper` derives from it.
                    stCaption = FdtHelper.GetNameForDtmApplicationID(stCaption);
                }
                // First pass: search every open editor view of the device for a host control
                // already showing this function, so a repeated request does not build a second
                // tab.
                IEditorView[] editorViews = APEnvironment.Engine.Frame.GetEditorViews(_nFdtProjectHandle, objectGuid);
                foreach (var editorView in editorViews)
                {
                    DtmHostControl dtmHostControl = FindDtmHostControl(editorView.Control, nFunctionId);
                    if (dtmHostControl != null)
                    {
                        // The existing control is bound to the current caller's callback before
                        // being handed back.
                        dtmHostControl.SetCallback(callback);
                        return dtmHostControl;
                    }
                }
                // A new tab is only built when the DTM instance can be locked for the command;
                // otherwise the method returns null.
                if (DtmInstanceController.LockDtmInstanceForCommand(objectGuid))
                {
                    int loadErrorCount;
                    UiFunction uiFunction = null;
                    // The first `UiFunction` whose `FunctionId` equals the requested number is
                    // chosen. A null or empty list leaves `uiFunction` null and skips tab
                    // creation.
                    List<FunctionItem> functions = GetDtmFunctionItems(_nFdtProjectHandle, objectGuid, out loadErrorCount);
                    if (functions != null && functions.Count > 0)
                    {
                        foreach (FunctionItem functionItem in functions)
                        {
                            if (functionItem is UiFunction && ((UiFunction)functionItem).FunctionId == nFunctionId)
                            {
                                uiFunction = (functionItem as UiFunction);
                                break;
                            }
                        }
                        // The label is used both as the tab title and as the key to select the
                        // tab, so a function without a label gets no tab.
                        if (uiFunction != null && !String.IsNullOrEmpty(uiFunction.Label))
                        {
                            foreach (var editorView in editorViews)
                            {
                                var tabManager = editorView.Editor as IEditorTabManager;
                                // The editor must be a frame base, a device editor frame and a tab
                                // manager at once. Because `&&` short-circuits,
                                // `AddFunctionToStorage` runs only for editors passing the type
                                // checks, and a false result skips this view.
                                if (editorView.Editor is IEditorFrameBase && editorView.Editor is IDeviceEditorFrame2 && tabManager != null &&
                                    _dtmFunctionStorage.AddFunctionToStorage(uiFunction, objectGuid.ToString())
                                    )
                                {
                                    // Only the first `DtmEditor` among the view's base editors
                                    // receives the page. The `break` below ends the search in this
                                    // view even when no host control was found.
                                    foreach (var deviceEditor in ((IDeviceEditorFrame2)editorView.Editor).BaseDeviceEditors)
                                    {
                                        if (deviceEditor is DtmEditor)
                                        {
                                            ((DtmEditor)deviceEditor).AddDtmFunctionPage(uiFunction);
                                            // The new tab is selected only when `AddEditorTab`
                                            // reports that it added it.
                                            if (tabManager.AddEditorTab(deviceEditor, uiFunction.Label))
                                                tabManager.SelectEditorTab(uiFunction.Label);

                                            // After selection, the active page is expected to hold
                                            // the new host control. If it is not a `DtmEditorPage`
                                            // or has no host control, the loop moves on to the
                                            // next editor view.
                                            DtmEditorPage dtmEditor = ((IEditorFrameBase)editorView.Editor).GetActiveEditorPage() as DtmEditorPage;
                                            if (dtmEditor != null && dtmEditor.DtmHostControl != null )
                                            {
                                                dtmEditor.DtmHostControl.SetCallback(callback);
                                                return dtmEditor.DtmHostControl;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Only one progress operation may run at a time; a second call before `Dispose` throws
        /// `InvalidOperationException`. The method returns the class itself as the progress object,
        /// so `UpdateProgress` and `Dispose` act on the same `_progress`.
        /// </summary>
        public IProgressUi ShowProgress(string dtmId, string caption, CancelEventHandler cancelCallback)
        {
            if (_progress != null)
                throw new InvalidOperationException("DTM calls a progress operation '" + caption + "' while a progress operation is already executing!");

            _progress = APEnvironment.Engine.StartLengthyOperation();
            // The lengthy operation is marked not abortable, so the user cannot abort it from the
            // frame.
            _progress.Abortable = false;
            // The task spans 100 units labelled "%", so a `PercentComplete` of 40 shows as 40 of
            // 100.
            _progress.NextTask(caption, 100, "%");
            return this;
        }

        public void UpdateProgress(ProgressInfo progressInfo)
        {
            // Updates arriving before `ShowProgress` or after `Dispose` find `_progress` null and
            // are dropped.
            if ( _progress != null )
                _progress.TaskProgress(progressInfo.Message, progressInfo.PercentComplete);
        }

        /// <summary>
        /// Finishes the lengthy operation and clears `_progress` so the next `ShowProgress` may
        /// start. A second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_progress != null)
            {
                _progress.Finish();
                _progress = null;
            }
        }

        /// <summary>
        /// Depth-first search of the control tree. The control itself is checked before its
        /// children, and the first match in child order wins. Returns null when no host control in
        /// the tree has that function id.
        /// </summary>
        private DtmHostControl FindDtmHostControl(Control control, int nFunctionId)
        {
            if (control is DtmHostControl && ((DtmHostControl)control).FunctionId == nFunctionId)
            {
                return (DtmHostControl)control;
            }

            foreach (Control child in control.Controls)
            {
                DtmHostControl dtmHostControl = FindDtmHostControl(child, nFunctionId);
                if (dtmHostControl != null)
                {
                    return dtmHostControl;
                }
            }
            return null;
        }

        #region ILogEventListener Members

        /// <summary>
        /// Info and Verbose events are dropped unless verbose mode is on; all other event types are
        /// always forwarded to the FDT log.
        /// </summary>
        public void LogEvent(LogEventTypeEnum eventType, string eventSource, string message, string parameters)
        {
            if ((eventType == LogEventTypeEnum.Info || eventType == LogEventTypeEnum.Verbose)
                && !_bIsVerboseMode)
                return;

            FdtHelper.LogFdtMessage(eventType, eventSource, message, parameters);
        }

        public void LogEvent(LogEventTypeEnum eventType, string eventSource, string message)
        {
            if ((eventType == LogEventTypeEnum.Info || eventType == LogEventTypeEnum.Verbose)
                && !_bIsVerboseMode)
                return;

            FdtHelper.LogFdtMessage(eventType, eventSource, message);
        }

        /// <summary>
        /// Same filter as the overloads above; only the type, source and message of the event are
        /// passed on.
        /// </summary>
        public void LogEvent(LogEvent eventData)
        {
            if ((eventData.Type == LogEventTypeEnum.Info || eventData.Type == LogEventTypeEnum.Verbose)
                && !_bIsVerboseMode)
                return;

            FdtHelper.LogFdtMessage(eventData.Type, eventData.Source, eventData.Message);
        }

        #endregion

        #region IEnvironmentWindowCallback Members


        /// <summary>
        /// Audit trail entries are only logged in verbose mode, as Info with the DTM id as source.
        /// </summary>
        public void NotifyAuditTrail(AuditTrailEvent eventData)
        {
           if (_bIsVerboseMode)
               FdtHelper.LogFdtMessage(LogEventTypeEnum.Info, eventData.DtmId, eventData.Description);
        }

        #endregion

        #region backward compatibility interfaces

        /// <summary>
        /// The older adapter interface is implemented explicitly and refuses every call; callers
        /// reach the `IProjectRecord2` versions below instead.
        /// </summary>
        IProjectRecord IDBAdapter.CreateNewProjectRecord(string projectName, UserInformation userInformation)
        {
            throw new NotSupportedException();
        }

        IDTMCatalogRecord IDBAdapter.GetDTMCatalogRecord()
        {
            throw new NotSupportedException();
        }

        IProjectRecord IDBAdapter.GetProjectRecord(string projectName, UserInformation userInformation, DataAccessModeEnum dataAccessMode, out UserInformation[] competitiveUser)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IDBAdapter Members

        public IDTMCatalogRecord2 GetDTMCatalogRecord()
        {
            return _dtmCatalogRecord;
        }

        /// <summary>
        /// The project name must be a GUID string, because `new Guid` throws on any other format.
        /// The name is passed twice to the record, and a record stored earlier under the same id is
        /// replaced.
        /// </summary>
        public IProjectRecord2 CreateNewProjectRecord(string projectName, UserInformation userInformation)
        {
            int nFdtProjectHandle = FdtHelper.GetFdtProjectHandle();
            Guid projectId = new Guid(projectName);
            IProjectRecord2 projectRecord = new FdtProjectRecord2(projectName, projectName, nFdtProjectHandle, projectId);
            _projectRecords[projectId] = projectRecord;
            return projectRecord;
        }

        /// <summary>
        /// Returns the cached record for the project GUID or creates a new one. `competitiveUser`
        /// is always null. Any exception in the lookup leads to `CreateNewProjectRecord`, which
        /// parses the name again.
        /// </summary>
        public IProjectRecord2 GetProjectRecord(string projectName, UserInformation userInformation, DataAccessModeEnum dataAccessMode, out UserInformation[] competitiveUser)
        {
            competitiveUser = null;
            IProjectRecord2 projectRecord = null;
            try
            {
                if (_projectRecords.TryGetValue(new Guid(projectName), out projectRecord))
                {
                    return projectRecord;
                }
                else
                {
                    return CreateNewProjectRecord(projectName, null);
                }
            }
            catch
            {
                return CreateNewProjectRecord(projectName, null);
            }
        }

        /// <summary>
        /// Removing an id that is not stored does nothing; a name that is not a GUID throws from
        /// the `Guid` constructor.
        /// </summary>
        public void DeleteProjectRecord(string projectName)
        {
            IProjectRecord2 projectRecord = null;
            Guid projectId = new Guid(projectName);
            if (_projectRecords.TryGetValue(projectId, out projectRecord))
            {
                _projectRecords.Remove(projectId);
            }
        }

        /// <summary>
        /// Returns the same `_dtmCatalogRecord` as `GetDTMCatalogRecord`, under the other spelling
        /// that the interfaces use.
        /// </summary>
        public IDTMCatalogRecord2 GetDtmCatalogRecord()
        {
            return _dtmCatalogRecord;
        }
        #endregion

        #region private functions

        private void SubscribeToTopologyEvents(ITopology topology)
        {
            topology.Events.NodeAdded += new TopologyNodeAddedEventHandler(OnTopologyNodeAdded);
        }

        private void UnsubscribeFromTopologyEvents(ITopology topology)
        {
            // A new delegate for the same method and target compares equal to the one added in
            // `SubscribeToTopologyEvents`, so this removes that handler.
            topology.Events.NodeAdded -= new TopologyNodeAddedEventHandler(OnTopologyNodeAdded);
        }

        /// <summary>
        /// For a node added under a parent, and not equal to the most recently handled id, it finds
        /// the node in the topology and records it as pending. It then builds a `MessedUpDtm` with
        /// a unique name from the DTM type name and adds it to the lazily created resolver. Root
        /// nodes, whose parent id is null, are ignored. Every exception is swallowed, so a failure
        /// simply leaves the node unregistered.
        /// </summary>
        private void OnTopologyNodeAdded(object sender, string nodeID, string parentNodeId)
        {
            if (nodeID != _pendingDtmID && parentNodeId != null)
            {
                try
                {
                    ITopology topology = sender as ITopology;
                    foreach (ITopologyNode node in topology.AllNodes)
                    {
                        if (node.NodeID == nodeID)
                        {
                            // `_pendingDtmID` is set before the project lookup, so a repeated
                            // event for the same node id is skipped by the check above.
                            _pendingDtmID = nodeID;
                            if (_topologyResolver == null)
                            {
                                _topologyResolver = new MessedUpTopologyResolver();
                            }
                            IFrameProject frameProject = FdtHelper.GetFrameProject(nodeID);

                            // The assert only acts in debug builds; release builds rely on the
                            // null check below.
                            Debug.Assert(frameProject != null, "OnTopologyNodeAdded: Could not get the project!");

                            if (frameProject != null)
                            {
                                Guid deviceObjectGuid = Guid.Empty;
                                // Without an entry in the map, the device GUID stays `Guid.Empty`.
                                if (_dtmIdToObjectGuid.ContainsKey(nodeID ))
                                {
                                    deviceObjectGuid = _dtmIdToObjectGuid[nodeID]; // for the case when new device is added in DTM archive
                                }
                                MessedUpDtm dtm = new MessedUpDtm(FdtHelper.CreateUniqueName( _nFdtProjectHandle, frameProject.DTMs[nodeID].DTMTypeInfo.Name), deviceObjectGuid, nodeID, parentNodeId, frameProject.DTMs[nodeID].DTMTypeInfo);
                                _topologyResolver.AddDtm(dtm);
                                break;
                            }
                        }
                    }
                }
                catch
                {
                }
            }

        }

        /// <summary>
        /// Attaches ten handlers to the DTM list events; `UnsubscribeFromDeviceStatusEvents` must
        /// detach the same set.
        /// </summary>
        private void SubscribeToDeviceStatusEvents(IDTMList dtmList)
        {
            DTMListEvents dtmProxyEvents = dtmList.Events;
            dtmProxyEvents.DTMDownloadFinished += new DTMDownloadFinishedEventHandler(OnDtmDownloadFinished);
            dtmProxyEvents.DTMParameterChanged += new DTMParameterChangedEventHandler(OnDtmParameterChanged);
            dtmProxyEvents.DTMStateChanged += new DTMStateChangedEventHandler(OnDtmStateChanged);
            dtmProxyEvents.DTMUploadFinished += new DTMUploadFinishedEventHandler(OnDtmUploadFinished);
            dtmProxyEvents.DTMFunctionFinished += new DTMFunctionFinishedEventHandler(OnDtmFunctionFinished);
            dtmProxyEvents.DTMError += new DTMErrorEventHandler(OnDtmError);
            dtmProxyEvents.DTMNavigation += new DTMNavigationEventHandler(OnDtmNavigation);
            dtmProxyEvents.DTMPrint += new DTMPrintEventHandler(OnDtmPrint);
            dtmProxyEvents.DTMProgress += new DTMProgressEventHandler(OnDtmProgress);
            dtmProxyEvents.DTMDeviceTypeInfoChanged += new DTMDeviceTypeInfoChangedEventHandler(OnDtmDeviceTypeInfoChanged);
        }

        private void UnsubscribeFromDeviceStatusEvents(IDTMList dtmList)
        {
            DTMListEvents dtmProxyEvents = dtmList.Events;
            dtmProxyEvents.DTMDownloadFinished -= new DTMDownloadFinishedEventHandler(OnDtmDownloadFinished);
            dtmProxyEvents.DTMParameterChanged -= new DTMParameterChangedEventHandler(OnDtmParameterChanged);
            dtmProxyEvents.DTMStateChanged -= new DTMStateChangedEventHandler(OnDtmStateChanged);
            dtmProxyEvents.DTMUploadFinished -= new DTMUploadFinishedEventHandler(OnDtmUploadFinished);
            dtmProxyEvents.DTMFunctionFinished -= new DTMFunctionFinishedEventHandler(OnDtmFunctionFinished);
            dtmProxyEvents.DTMError -= new DTMErrorEventHandler(OnDtmError);
            dtmProxyEvents.DTMNavigation -= new DTMNavigationEventHandler(OnDtmNavigation);
            dtmProxyEvents.DTMPrint -= new DTMPrintEventHandler(OnDtmPrint);
            dtmProxyEvents.DTMProgress -= new DTMProgressEventHandler(OnDtmProgress);
            dtmProxyEvents.DTMDeviceTypeInfoChanged -= new DTMDeviceTypeInfoChangedEventHandler(OnDtmDeviceTypeInfoChanged);
        }

        internal void OnDtmProgress(object sender, string dtmId, int progress, string message, bool show)
        {
            // Progress is forwarded to the parameter transfer manager only when the DTM asks for
            // it to be shown.
            if (show)
            {
                DtmParameterTransferMgr.Progress(dtmId, progress, message);
            }
        }

        public void OnDtmDeviceTypeInfoChanged(object sender, string dtmID)
        {
        }

        /// <summary>
        /// The transfer manager is told the result only while it is busy, but `Finish` runs either
        /// way. A successful download removes the DTM from `_editedDtms`, while a failed one leaves
        /// it there. `_bDownloadSuccess` keeps the outcome of the latest download. In both cases
        /// the instance is unlocked and then disposed.
        /// </summary>
        public void OnDtmDownloadFinished(object sender, string dtmID, bool success)
        {
            if (DtmParameterTransferMgr.IsBusy)
            {
                this.TriggerParameterTransferFinished(dtmID, success);
            }
            DtmParameterTransferMgr.Finish();
            if (success)
            {
                _bDownloadSuccess = true;
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Info, this.ToString(), GetDtmDeviceTreeName(dtmID,true) + Strings.ParameterTransferFinished);
                if (_editedDtms.Contains(dtmID))
                {
                    _editedDtms.Remove(dtmID);
                }
            }
            else
            {
                _bDownloadSuccess = false;
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), GetDtmDeviceTreeName(dtmID, true) + Strings.ParameterTransferFailed);
            }
            DtmInstanceController.UnlockDtmInstance(dtmID, false, false, false, false, true);
            DtmInstanceController.DisposeDtmInstance(dtmID);
        }

        /// <summary>
        /// Follows the same sequence as a finished download, but touches neither `_editedDtms` nor
        /// `_bDownloadSuccess`.
        /// </summary>
        public void OnDtmUploadFinished(object sender, string dtmID, bool success)
        {
            if (DtmParameterTransferMgr.IsBusy)
            {
                this.TriggerParameterTransferFinished(dtmID, success);
            }
            DtmParameterTransferMgr.Finish();
            if (success)
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Info, this.ToString(), GetDtmDeviceTreeName(dtmID, true) + Strings.ParameterTransferFinished);
            }
            else
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), GetDtmDeviceTreeName(dtmID, true) + Strings.ParameterTransferFailed);
            }
            DtmInstanceController.UnlockDtmInstance(dtmID, false, false, false, false, true);
            DtmInstanceController.DisposeDtmInstance(dtmID);

        }

        /// <summary>
        /// Every DTM error is logged. A popup is shown only when dialogs are not suppressed, DTM
        /// error popups are enabled and a frame exists.
        /// </summary>
        public void OnDtmError(object sender, string dtmID, string message)
        {
            FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), GetDtmDeviceTreeName(dtmID, true) + message);
            if (!_bSuppressDialogs && _bEnableDtmErrorPopups)
            {
                if (APEnvironment.Engine.Frame != null)
                {
                    APEnvironment.MessageService.Error(message, "GenericErrorMessage");
                }
            }
        }

        /// <summary>
        /// Whether the function succeeded or not, the DTM instance is unlocked and disposed after
        /// logging.
        /// </summary>
        public void OnDtmFunctionFinished(object sender, string dtmID, string functionID, bool success, FunctionResult result)
        {
            if (success)
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Info, this.ToString(), GetDtmDeviceTreeName(dtmID, true) + Strings.FunctionFinished);
            }
            else
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), GetDtmDeviceTreeName(dtmID, true) + Strings.ErrorExecutingDtmFunction);
            }
            DtmInstanceController.UnlockDtmInstance(dtmID, false, false, false, false, true);
            DtmInstanceController.DisposeDtmInstance(dtmID);
        }

        /// <summary>
        /// Brings the first open editor view of the DTM's device to the front. If none is open, it
        /// opens the default editor view for the object's type and embedded types. Empty or
        /// unmapped ids skip this. The navigation is still logged through `LogEvent`, so only in
        /// verbose mode.
        /// </summary>
        public void OnDtmNavigation(object sender, string dtmID)
        {
            if (APEnvironment.Engine.Frame != null &&  dtmID != String.Empty && _dtmIdToObjectGuid.ContainsKey(dtmID))
            {
                Guid objectGuid = _dtmIdToObjectGuid[dtmID];
                IEditorView[] editorView = APEnvironment.Engine.Frame.GetEditorViews(_nFdtProjectHandle, objectGuid);
                if (editorView != null && editorView.Length > 0)
                {
                    APEnvironment.Engine.Frame.EditorViewInFront = editorView[0];
                }
                else
                {
                    IMetaObjectStub metaObject = APEnvironment.ObjectMgr.GetMetaObjectStub(_nFdtProjectHandle, objectGuid);
                    if (metaObject != null)
                    {
                        Type type = metaObject.ObjectType;
                        Type[] embeddedTypes = metaObject.EmbeddedObjectTypes;
                        if (type != null)
                        {
                            Guid viewId = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, embeddedTypes);
                            IEditorView view = APEnvironment.Engine.Frame.OpenEditorView(metaObject, viewId, null);
                            if (view != null)
                            {
                                APEnvironment.Engine.Frame.EditorViewInFront = view;
                            }
                        }
                    }
                }
            }
            LogEvent(LogEventTypeEnum.Info, this.ToString(), GetDtmDeviceTreeName(dtmID, true) + Strings.OnNavigationEvent);
        }

        /// <summary>
        /// Copies parameter changes made in a DTM into the device parameters. It skips the event
        /// while instances are being disposed, for unmapped DTMs, while the same DTM is already
        /// being handled, and while its device is being renamed. `DtmParamChanged` is raised before
        /// any locking. Afterwards the DTM is marked as edited.
        /// </summary>
        public void OnDtmParameterChanged(object sender, string dtmID)
        {
            if (DtmInstanceController.IsDisposing)
                return;

            if (_dtmIdToObjectGuid.ContainsKey(dtmID) &&
                _stDtmIsInParameterChanging != dtmID &&
                _guidDtmIsInRenaming != _dtmIdToObjectGuid[dtmID])
            {
                // This guard makes a nested change event for the same DTM, raised while parameters
                // are being created, return at once.
                _stDtmIsInParameterChanging = dtmID;
                Guid objectGuid = _dtmIdToObjectGuid[dtmID];
                bool bModify = false;
                if (DtmParamChanged != null)
                    DtmParamChanged(this, new FdtEventArgs(_nFdtProjectHandle, objectGuid));
                if (DtmInstanceController.LockDtmInstance(objectGuid, false, false, false, false, true))
                {
                    XmlDocument argXml = GetDtmParameterXml(objectGuid);
                    if (argXml != null)
                    {
                        try
                        {
                            IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle, objectGuid).Object as IDeviceObject;
                            if (deviceObject != null)
                            {
                                Guid busType = FdtHelper.GetFdtUUIDFromBusType(deviceObject.DeviceIdentification.Type);
                                if (busType != Guid.Empty)
                                {
                                    // Example: the device's bus type maps to GUID G. An element
                                    // `<fdt:BusCategory busCategory="G"/>` sets `bModify`, while a
                                    // DTM listing only other categories leaves the device
                                    // parameters untouched. A malformed GUID value throws inside
                                    // the try block and is only written to debug output.
                                    foreach (XmlNode node in argXml.GetElementsByTagName("fdt:BusCategory"))
                                    {
                                        foreach (XmlAttribute attribute in node.Attributes)
                                        {
                                            if (attribute.Name.Equals("busCategory") && busType == XmlConvert.ToGuid(attribute.Value))
                                            {
                                                bModify = true;
                                                break;
                                            }
                                        }
                                        if (bModify == true) break;
                                    }
                                    if (bModify == true)
                                    {
                                        IFdtCreateDevDescFactory3 devDescFactory;
                                        // `TryGetValue` leaves `devDescFactory` null when no
                                        // factory is registered for the bus, which skips parameter
                                        // creation.
                                        FdtHelper.DevDescFactories.TryGetValue(busType, out devDescFactory);
                                        if (devDescFactory != null)
                                        {
                                            List<XmlDocument> processChannelXmls = GetProcessChannelXmls(busType.ToString(), _nFdtProjectHandle, _dtmIdToObjectGuid[dtmID]);
                                            devDescFactory.CreateDeviceParameters(argXml, _nFdtProjectHandle, _dtmIdToObjectGuid[dtmID], processChannelXmls);
                                        }
                                    }
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Debug.WriteLine("OnParameterChange: " + e.Message);
                        }
                    }
                }
                // The unlock runs whether or not the lock above succeeded.
                DtmInstanceController.UnlockDtmInstance(objectGuid, false, false, false, false, true);
                LogEvent(LogEventTypeEnum.Info, this.ToString(), GetDtmDeviceTreeName(dtmID, true) + Strings.ParameterChanged);
                if (!_editedDtms.Contains(dtmID))
                {
                    _editedDtms.Add(dtmID);
                }
                // disable notification
                _stDtmIsInParameterChanging = String.Empty;
            }
        }
        
        /// <summary>
        /// `Convert.ToInt32` throws `FormatException` for a non-numeric function id. A report is
        /// only run for DTMs mapped to a device object.
        /// </summary>
        public void OnDtmPrint(object sender, string dtmID, string functionID)
        {
            Guid objectGuid = Guid.Empty;
            if (_dtmIdToObjectGuid.TryGetValue(dtmID, out objectGuid))
            {
                ExecuteDtmReport(null, _nFdtProjectHandle, objectGuid, System.Convert.ToInt32(functionID));
            }
        }

        /// <summary>
        /// When called off the UI thread, it re-invokes itself synchronously on the frame form and
        /// returns, so the body below always runs on the UI thread. InstantiatedOnline, OpenOnline,
        /// OpenDownloadPriority, OpenUploadPriority and Connected lock the instance with the first
        /// flag set. Every other state unlocks with that flag, so leaving these states releases the
        /// lock. Subscribers are then notified with the device GUID.
        /// </summary>
        public void OnDtmStateChanged(object sender, string dtmID, DTMStateEnum dtmState, CommunicationError error)
        {
            if (APEnvironment.FrameForm != null && APEnvironment.FrameForm.InvokeRequired)
            {
                APEnvironment.FrameForm.Invoke(new OnDtmStateChangedDelegate(this.OnDtmStateChanged),
                    new object[] { sender, dtmID, dtmState, error });
                return;
            }
            if (_dtmIdToObjectGuid.ContainsKey(dtmID))
            {
                LogEvent(LogEventTypeEnum.Info, this.ToString(), GetDtmDeviceTreeName(dtmID, true) + Strings.StateChanged + " " + FdtHelper.GetNameForDtmState(dtmState));
                if ( (dtmState == DTMStateEnum.InstantiatedOnline ||
                     dtmState == DTMStateEnum.OpenOnline || 
                     dtmState == DTMStateEnum.OpenDownloadPriority ||
                     dtmState == DTMStateEnum.OpenUploadPriority ||
                     dtmState == DTMStateEnum.Connected))
                {
                    DtmInstanceController.LockDtmInstance(_dtmIdToObjectGuid[dtmID], true, false, false, false, false);
                }
                else
                {
                    DtmInstanceController.UnlockDtmInstance(_dtmIdToObjectGuid[dtmID], true, false, false, false, false);
                }
                TriggerDtmStateChanged(_dtmIdToObjectGuid[dtmID]);
            }
        }

        /// <summary>
        /// Writes an FDT item list XML into the DTM and returns the XML the DTM gives back. The
        /// result is an empty string when there is no proxy, the proxy is not FDT 1.2x, or writing
        /// fails; a failure is also logged. Once a proxy is obtained, it and the instance are
        /// disposed in every case.
        /// </summary>
        internal string SetDtmInstanceData(int nProjectHandle, Guid objectGuid, string stFdtXml)
        {
            string stUpdatedFdtXml = String.Empty;
            IDTMProxy dtmProxy = GetDtmProxy(nProjectHandle, objectGuid);
            if (dtmProxy != null)
            {
                // update FDT ItemList XML
                try
                {
                    if (dtmProxy is IFDT12xDTMProxy)
                    {
                        DTMItemListXml dtmItemListXml = new DTMItemListXml( stFdtXml );
                        stUpdatedFdtXml = ((IFDT12xDTMProxy)dtmProxy).WriteDTMInstanceData(dtmItemListXml).FdtXml;
                    }
                }
                catch
                {
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorSavingParameter);
                }
                DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, objectGuid);
            }
            return stUpdatedFdtXml;
        }
        
        /// <summary>
        /// Reads the DTM's instance data in two steps: first the selection list, then the data for
        /// that selection. Non-1.2x proxies, a missing proxy or an error all yield an empty string.
        /// </summary>
        internal string GetDtmInstanceData(int nProjectHandle, Guid objectGuid)
        {
            // get the serialized Xml String to save in project.
            // FDTItemList without header, FDTItemListSelection starting with Header but empty
            // else empty.

            string fdtItemListXml = String.Empty;
            IDTMProxy dtmProxy = GetDtmProxy(nProjectHandle, objectGuid);
            if (dtmProxy != null)
            {
                // get FDT ItemList XML
                try
                {
                    if(dtmProxy is IFDT12xDTMProxy)
                    {
                        FDTXmlDocument fdtXmlSelList = ((IFDT12xDTMProxy) dtmProxy).DTMInstanceDataList;
                        DTMItemSelectionListXml dtmItemSelectionListXml =
                            new DTMItemSelectionListXml(fdtXmlSelList.FdtXml);

                        fdtItemListXml = ((IFDT12xDTMProxy) dtmProxy).ReadDTMInstanceData(dtmItemSelectionListXml).FdtXml;
                    }
                }
                catch
                {
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorLoadingParameter);
                }
                DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, objectGuid);
            }
            return fdtItemListXml;
        }

        /// <summary>
        /// Asks the DTM to save its user changes, logs a failure, then disposes the proxy and
        /// instance. It always returns an empty string.
        /// </summary>
        private string SaveDtmInstanceData(int nProjectHandle, Guid objectGuid )
        {
            IDTMProxy dtmProxy = GetDtmProxy(nProjectHandle, objectGuid);
            if (dtmProxy != null)
            {
                // save user changes
                try
                {
                    dtmProxy.Save();
                }
                catch
                {
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, this.ToString(), Strings.ErrorSavingDtmInstanceData);
                }
                DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, objectGuid);
            }
            return String.Empty;
        }

        
        #endregion

        #region IFdtIntegration4 Members

        /// <summary>
        /// Returns whether the required DTM to bounded to the device was not installed . 
        /// </summary>
        /// <param name="deviceObject">the ElreVia deviceObject</param>
        /// <returns>true when the required DTM is missing</returns>
        public bool IsRequiredDtmMissing(int nProjectHandle, IDeviceObject deviceObject)
        {
            // Only a device carrying the DTM object property with a ProgID can count as missing
            // its DTM; without one the method returns false.
            FdtObjectProperty2 dtmProperty = deviceObject.MetaObject.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2;
            if (dtmProperty != null && dtmProperty.ProgID != null)
            {
                // `Initialize` runs before `_installedDtms` is consulted.
                Initialize();
                if (!_installedDtms.Contains(dtmProperty.ProgID))
                {
                    // A missing DTM is logged as an error naming the device and the ProgID.
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, ToString(), deviceObject.MetaObject.Name + ": " + Strings.ErrorDtmNotInstalled + " ('" + dtmProperty.ProgID + "')");
                    return true;
                }
            }
            return false;
        }


        #endregion
    }
}
