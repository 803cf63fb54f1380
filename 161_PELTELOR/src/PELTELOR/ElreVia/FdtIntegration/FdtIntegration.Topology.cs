/*
 * Links device objects in the host project with DTM entries of FDT frame projects and places those
 * DTMs in each frame project's topology. ConvertOldFrameProject turns a legacy project record into
 * the current format, opens the resulting frame project, caches it under its top-level device
 * object guid and subscribes to its device status and topology events. AddDtmToTopology adds a DTM
 * as a root host node or under a comm DTM channel, which it finds by lookup, by registration or
 * through a selection dialog. AddDtmToTempStorage prepares cut and copy by queueing DTMs for
 * removal and storing offline ones. The dictionaries _dtmIdToObjectGuid and _frameProjects, plus
 * several pending guid fields, carry state between these calls and frame callbacks such as
 * GetDeviceObjectGuid; _pendingFrameProjectConversionGuid and _pendingCommDtmObjectGuid are set
 * only around one frame call and are cleared in finally blocks. The remaining helpers resolve DTM
 * IDs, tree names and the single selected tree node.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Fdt;
using Fdt.Datatypes;
using Fdt.Datatypes.Data;
using Fdt.Datatypes.Gui;
using Fdt.Dtm;
using Fdt.Dtm.DataTypes;
using Fdt.Dtm.Messages;
using Fdt.Exceptions;

using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.DbAdapterConverter;
using OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility;

using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Communication;
using PELTELOR.ElreVia.Core.Gateway;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.DeviceSetting;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public partial class FdtIntegration : IFdtIntegration7, IFdtIntegration6, IFdtIntegration5, IFdtIntegration4, IFdtIntegration3, IFdtIntegration2, IFdtIntegration,
        OEMFDTContainer.Runtime.Callbacks.IEnvironment,
        OEMFDTContainer.Runtime.Callbacks.IEnvironmentGui,
        OEMFDTContainer.Runtime.Callbacks.ILogEventListener,
        OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDBAdapter,
        OEMFDTContainer.Runtime.Callbacks.IDBAdapter2,
        IDtmImportExport,
        Fdt.Frame.Ui.IProgressUi,
        IDisposable
    {
        #region equals FdtIntegrationPI.cs from FrameProject3

        /// <summary>
        /// convert an old project to the new version
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        internal void ConvertOldFrameProject(int nProjectHandle, Guid objectGuid)
        {
            // Initialize runs before any lookup, so the conversion and OpenProject calls below
            // always come after it.
            Initialize();

            IFrameProject frameProject = null;
            Guid deviceObjectGuid = Guid.Empty;

            // The handle is stored even when nothing is converted, because GetDtmDeviceTreeName,
            // GetCommDtmName and GetCommChannelDeviceObjectGuid read _nFdtProjectHandle rather
            // than taking a handle argument.
            _nFdtProjectHandle = nProjectHandle;

            // An empty objectGuid leaves only the stored handle behind; no frame project is looked
            // up or opened.
            if (objectGuid != Guid.Empty)
            {
                // Frame projects are keyed by the top-level device object above objectGuid, not by
                // objectGuid itself; if no top-level object is found, the method ends here.
                deviceObjectGuid = FdtHelper.GetTopLevelDeviceObjectGuid(nProjectHandle, objectGuid);
                if (deviceObjectGuid != Guid.Empty)
                {
                    // An already cached frame project is reused as is, so conversion, caching and
                    // event subscription happen at most once per top-level device object.
                    _frameProjects.TryGetValue(deviceObjectGuid, out frameProject);
                    if (frameProject == null)
                    {
                        IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, deviceObjectGuid).Object as IDeviceObject;
                        // Conversion runs only for a device object that does not yet carry the
                        // GUID_PROJECT_DATA_PROPERTY_2 property.
                        if (deviceObject != null && deviceObject.MetaObject.GetProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY_2) == null)
                        {
                            // There must be legacy engineering data to convert, either as the
                            // PARAM_ID_PROJECTENGINEERINGDATA parameter or as the older project
                            // data property.
                            if (deviceObject.DeviceParameterSet.Contains(FdtConstants.PARAM_ID_PROJECTENGINEERINGDATA) ||
                                deviceObject.MetaObject.GetProperty(FdtConstants.GUID_PROJECT_DATA_PROPERTY) != null)
                            {
                                try
                                {
                                    // The device object guid string is the project ID, the record
                                    // name and the ID later passed to OpenProject, so the
                                    // converted record and the opened project share one key.
                                    string projectID = deviceObjectGuid.ToString();
                                    IProjectRecord projectRecord = new ProjectRecord(projectID, projectID, nProjectHandle, deviceObjectGuid);
                                    IDbAdapterConverter converter = RuntimeFactory.CreateDbAdapterConverter();
                                    // This instance is passed for both arguments; it implements
                                    // the environment and DB adapter callback interfaces listed on
                                    // the class.
                                    converter.Initialize(this, this);

                                    // OnProgress and OnAsyncCallback have empty bodies, so
                                    // progress and completion are not tracked; asyncState is a
                                    // fresh object with no content.
                                    ProgressCallback fdtCallback = OnProgress;
                                    AsyncCallback fdtAsyncCallback = OnAsyncCallback;
                                    object asyncState = new object();

                                    // Holds the original objectGuid, not the top-level guid, while
                                    // Convert runs, so code that reads
                                    // PendingFrameProjectConversionGuid during the conversion sees
                                    // it; the finally block clears it even when Convert throws.
                                    _pendingFrameProjectConversionGuid = objectGuid;

                                    IProjectRecord2 convertedProjectRecord = null;
                                    convertedProjectRecord = converter.Convert(projectRecord, projectID, fdtCallback, fdtAsyncCallback, asyncState);
                                    // The converted record replaces any earlier record stored
                                    // under the same top-level guid.
                                    _projectRecords[deviceObjectGuid] = convertedProjectRecord;

                                    UserInformation[] nonExistingUsers;
                                    // The list of non-existing users returned by OpenProject is
                                    // not used further.
                                    frameProject = _runtimeFrame.OpenProject(projectID, this, DataAccessModeEnum.ReadWrite, out nonExistingUsers, this);
                                }
                                catch (Exception e)
                                {
                                    // A failed conversion or open is only logged; frameProject
                                    // stays null, so nothing is cached and a later call tries the
                                    // conversion again.
                                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Error,
                                                            this.ToString(),
                                                            Strings.ErrorConvertingFdtProject + Environment.NewLine + e.Message);
                                }
                                finally
                                {
                                    _pendingFrameProjectConversionGuid = Guid.Empty;
                                }
                            }
                        }

                        // Caching and subscribing happen only after a successful open, so each
                        // cached project gets its DTM and topology event handlers once.
                        if (frameProject != null)
                        {
                            _frameProjects[deviceObjectGuid] = frameProject;
                            SubscribeToDeviceStatusEvents(frameProject.DTMs);
                            SubscribeToTopologyEvents(frameProject.Topology);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Non-empty only while ConvertOldFrameProject is inside converter.Convert; at all other
        /// times it returns Guid.Empty.
        /// </summary>
        internal Guid PendingFrameProjectConversionGuid
        {
            get { return _pendingFrameProjectConversionGuid; }
        }

        /// <summary>
        /// Passed to converter.Convert as the completion callback; its body does nothing.
        /// </summary>
        public void OnAsyncCallback(IAsyncResult asyncResult)
        {
            // nothing to do
        }

        /// <summary>
        /// Passed to converter.Convert as the progress callback; progress values are ignored.
        /// </summary>
        public void OnProgress(Fdt.ProgressInfo progressInfo, object state)
        {
            // nothing to do
        }

        /// <summary>
        /// convert the DTM Id from a assigned channel attribute of a DTM into the Device Object Guid of the DTM representant
        /// </summary>
        /// <param name="stDtmId"></param>
        /// <returns></returns>
        internal Guid GetDeviceObjectGuid(string stDtmId)
        {
            // Lookup order: the known DTM ID map first, then the comm DTM guid that
            // FindCommChannelNode sets while RegisterCommChannel runs, then any pending device
            // guid, and last a parse of the ID as a guid. For example, while a channel for comm
            // guid X is being registered, the ID X.ToString() returns X. While
            // _pendingDeviceObjectGuid is set, every unmapped ID that is not the pending comm guid
            // maps to it.
            if (_dtmIdToObjectGuid.ContainsKey(stDtmId))
            {
                return _dtmIdToObjectGuid[stDtmId];
            }
            else if (stDtmId.Equals(_pendingCommDtmObjectGuid.ToString()))
            {
                return _pendingCommDtmObjectGuid;
            }
            else if (_pendingDeviceObjectGuid != Guid.Empty)
            {
                return _pendingDeviceObjectGuid;
            }

            // Guid's string constructor throws FormatException when the ID is not in a guid
            // format.
            return new Guid(stDtmId);
        }
                   
        /// <summary>
        /// validate on paste comand parameter
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        private bool ValidateOnPasteToTopology(int nProjectHandle, Guid objectGuid)
        {
            // Defaults to true whenever the object is missing, is not a device object, has no
            // ValidateOnPaste attribute or holds a value that bool.Parse rejects. For example
            // "False" gives false, while "no" throws inside the try and gives true.
            try
            {
                IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, objectGuid).Object as IDeviceObject;
                if (deviceObject != null && deviceObject.Attributes["ValidateOnPaste"] != null)
                {
                    return bool.Parse(deviceObject.Attributes["ValidateOnPaste"]);
                }
            }
            catch
            {
            }

            return true;
        }

        /// <summary>
        /// update the FdtObjectProperty inside the meta object with the new COMM DTM object guid
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="commDtmGuid"></param>
        /// <param name="stProjectID"></param>
        private void UpdateDtmObjectProperty(int nProjectHandle, Guid objectGuid, Guid commDtmGuid, string stProjectID)
        {
            // Rebuilds the DTM object property with the new comm DTM guid and project ID, keeping
            // DtmID, engineering data, ProgID and instance data from the current property.
            try
            {
                IMetaObject metaObject = APEnvironment.ObjectMgr.GetObjectToModify(nProjectHandle, objectGuid);
                FdtObjectProperty2 curProperty = metaObject.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2;
                FdtObjectProperty2 newProperty = new FdtObjectProperty2(
                    curProperty.DtmID,
                    curProperty.EngineeringData,
                    curProperty.ProgID,
                    commDtmGuid,
                    stProjectID);

                newProperty.InstanceData = curProperty.InstanceData;

                // The rebuilt property is added before the import/export property is removed, and
                // both changes are written back together by SetObject.
                metaObject.AddProperty(newProperty);
                metaObject.RemoveProperty(FdtConstants.GUID_IMPORTEXPORTPROPERTY_2);

                APEnvironment.ObjectMgr.SetObject(metaObject, true, null);

            }
            catch
            {
                // Any failure, including an object without a current DTM object property, is
                // logged with a fixed message and the object is left unchanged.
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error,
                                        this.ToString(),
                                        "Failed to update Comm DTM guid");
            }
        }

        /// <summary>
        /// add a DTM device into the temporary movable storage and unassign it from the topology (removing from dtm list happen when saving of temp compress projecta)
        /// (both used by command cut/copy)
        /// </summary>
        private bool AddDtmToTempStorage(int nProjectHandle, Guid objectGuid)
        {
            // Returns true when the DTM was queued for removal or stored in the movable storage;
            // it returns false for objects that are not DTM-enabled.
            bool bRet = false;

            if (IsObjectDtmEnabled(nProjectHandle, objectGuid))
            {
                bool dtmIsOnline = false;

                try
                {
                    // preconditions, DTM is lockable and the proxy can be accessed
                    if (DtmInstanceController.LockDtmInstance(objectGuid, false, false, true, false, false))
                    {
                        // The proxy is requested only after the lock succeeds; without the lock
                        // the method logs a warning and returns false.
                        IDTMProxy dtmProxy = GetDtmProxy(nProjectHandle, objectGuid);
                        if (dtmProxy != null)
                        {
                            // only none gateway DTMs are added to the list with removing operations ...
                            if (dtmProxy.DTMDeviceTypeInfo.DTMType == DtmCategory.Host ||
                                dtmProxy.DTMDeviceTypeInfo.DTMType == DtmCategory.Device)
                            {
                                // Host and Device DTMs are queued for removal once; a guid already
                                // in the list is not added again and does not set the result by
                                // itself.
                                if (!_removingDtmObjectGuids.Contains(objectGuid))
                                {
                                    _removingDtmObjectGuids.Add(objectGuid);
                                    bRet = true;
                                }
                            }

                            // ... but gateway DTM can not lazy remove if online
                            if (dtmProxy.IsOnline ||
                                dtmProxy.DTMState == DTMStateEnum.WaitForCommChannelAssignment ||
                                dtmProxy.DTMState == DTMStateEnum.Online ||
                                dtmProxy.DTMState == DTMStateEnum.RegularWritePending ||
                                dtmProxy.DTMState == DTMStateEnum.ConnectionLostWritePending ||
                                dtmProxy.DTMState == DTMStateEnum.PerformingLimitedOnlineOperation)
                            {
                                dtmIsOnline = true;
                            }
                            else
                            {
                                _movableDtmsStorage.AddOrUpdateDtmInStorage(objectGuid);
                                bRet = true;
                            }
                        }

                        // unlock and dispose
                        DtmInstanceController.UnlockDtmInstance(objectGuid, false, false, true, false, false);
                        // The unlock above and this dispose run in both the online and offline
                        // cases, so the DTM instance is released before the online exception is
                        // thrown.
                        DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, objectGuid);
                    }
                    else
                    {
                        // too many dtms were open, the lock is not possible
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, this.ToString(), Strings.ErrorCuttingDtmTooManyDtmsOpen);
                    }
                }
                catch
                {
                    // nothing to do!
                }

                // Thrown outside the try so the empty catch cannot swallow it. The message starts
                // with the bracketed tree name, for example "[Drive1] " followed by the online
                // error text.
                if (dtmIsOnline)
                {
                    throw new FdtException(GetDtmDeviceTreeName(objectGuid, true) + Strings.ErrorRemovingDtmWhileOnline);
                }
            }

            return bRet;
        }

        /// <summary>
        /// add a device DTM object to a necessary comm DTM channel object or...
        /// paste a device DTM object inside of a topology of a comm DTM proxy 
        /// </summary>
        /// <param name="frameProject"></param>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <param name="commDtmGuid"></param>
        private bool AddDtmToTopology(bool bValidate, bool bIsPasteOrImport, IDTMListItem dtmListItem, IFrameProject frameProject, int nProjectHandle, Guid objectGuid, Guid commDtmGuid, string stDeviceName, string stChannelID)
        {
            // With a non-null list item the method either returns true or throws FdtException from
            // the finally block; false is returned only when dtmListItem is null.
            bool bRet = false;
            // Set when the comm DTM cannot be locked, so the final error message can add the
            // too-many-open-DTMs hint.
            bool bShowDtmOpenError = false;

            if (dtmListItem != null)
            {
                // The DTM ID is mapped before AddDTM, so frame callbacks raised during the add can
                // resolve it through GetDeviceObjectGuid; on failure the mapping is removed again.
                _dtmIdToObjectGuid[dtmListItem.DTMID] = objectGuid;

                ITopologyNode topologyNode = null;

                try
                {
                    // Host DTMs become root nodes: no parent DTM ID and no channel are passed.
                    if (dtmListItem.DTMTypeInfo.DTMType == DtmCategory.Host)
                    {
                        // Recorded before the frame call so callbacks raised during AddDTM can see
                        // which DTM is being added.
                        _pendingDtmID = dtmListItem.DTMID;
                        Debug.WriteLine(string.Format("[DTM Add] Project ID {0}, COMM DTM GUID {1}, DEVICE GUID {2}, DTM ID {3}", frameProject.ProjectID, commDtmGuid.ToString(), objectGuid.ToString(), dtmListItem.DTMID));

                        topologyNode = frameProject.Topology.AddDTM(dtmListItem.DTMID, null, null, true);

                        Debug.WriteLine("[DTM Add] Success...");
                    }
                    else 
                    {
                        string stCommDtmId = string.Empty;

                        // An empty channel ID means the channel must be found here; a
                        // caller-supplied channel only needs the comm DTM ID from the meta object.
                        if (stChannelID == string.Empty)
                        {
                            IDTMProxy commDtmProxy = null;
                            // A proxy is opened only for a comm DTM already mapped in
                            // _dtmIdToObjectGuid; otherwise, or when locking fails, the channel is
                            // looked up or registered through FindCommChannelNode.
                            if (_dtmIdToObjectGuid.ContainsValue(commDtmGuid))
                            {
                                // prepare the lock of the commDTM (avoid a warning message about too many open dtms)
                                DtmInstanceController.SuppressWarningForDtm(commDtmGuid);

                                if (DtmInstanceController.LockDtmInstanceForCommand(commDtmGuid))
                                {
                                    commDtmProxy = GetDtmProxy(nProjectHandle, commDtmGuid);
                                }
                                else
                                {
                                    bShowDtmOpenError = true;
                                }
                            }

                            if (commDtmProxy != null)
                            {
                                // A comm DTM without channels leaves both stCommDtmId and
                                // stChannelID empty for the AddDTM call.
                                if (commDtmProxy.HasCommChannels)
                                {
                                    string stDtmDeviceName = string.Empty;
                                    stCommDtmId = GetDtmIDFromMetaObject(nProjectHandle, commDtmGuid, out stDtmDeviceName);

                                    ICommChannelProxyList channels = commDtmProxy.CommChannels;

                                    // With several channels the user picks one; the dialog title
                                    // uses the given device name or, when it is null, the DTM type
                                    // name. Cancelling passes a null channel ID to AddDTM.
                                    if (channels.Count() > 1)
                                    {
                                        SelectCommDtmForm selectCommDtmForm = null;
                                        if (stDeviceName != null)
                                        {
                                            selectCommDtmForm = new SelectCommDtmForm(stDeviceName);
                                        }
                                        else
                                        {
                                            selectCommDtmForm = new SelectCommDtmForm(dtmListItem.DTMTypeInfo.Name);
                                        }

                                        // Maps each channel ID to its supported protocols for the
                                        // dialog; Dictionary.Add throws if two channels report the
                                        // same ID.
                                        Dictionary<string, BusCategory[]> channelInfo = new Dictionary<string, BusCategory[]>();

                                        foreach (ICommChannelProxy channel in channels)
                                        {
                                            channelInfo.Add(channel.ChannelID, channel.SupportedProtocols);
                                        }

                                        CommDtmInfo commDtmInfo = new CommDtmInfo(stDtmDeviceName, commDtmGuid, channelInfo, commDtmProxy.DTMDeviceTypeInfo);
                                        selectCommDtmForm.Initialize(commDtmInfo);
                                        if (selectCommDtmForm.ShowDialog() == DialogResult.OK)
                                        {
                                            stChannelID = selectCommDtmForm.SelectedChannelID;
                                        }
                                        else
                                        {
                                            stChannelID = null;
                                        }
                                    }
                                    else
                                    {
                                        // With exactly one channel that channel is taken without
                                        // asking.
                                        stChannelID = commDtmProxy.CommChannels[0].ChannelID;
                                    }
                                }

                                // The proxy is disposed once the channel ID is known; only the IDs
                                // read from it are used afterwards.
                                DtmInstanceController.DisposeDtmProxyAndInstance(commDtmProxy, commDtmGuid);
                            }
                            else
                            {
                                // The channel node ID serves as the parent DTM ID and its channel
                                // ID as the channel.
                                ICommChannelNode node = FindCommChannelNode(commDtmGuid, frameProject);
                                if (node != null)
                                {
                                    stCommDtmId = node.NodeID;
                                    stChannelID = node.ChannelID;
                                }
                            }
                        }
                        else
                        {
                            // The device name is read only to fill the out parameter and is not
                            // used here.
                            string stDtmDeviceName = string.Empty;
                            stCommDtmId = GetDtmIDFromMetaObject(nProjectHandle, commDtmGuid, out stDtmDeviceName);
                        }

                        _pendingDtmID = dtmListItem.DTMID;

                        // bValidate chooses whether the frame validates the placement
                        // (ValidatePasteContinue) or adds the DTM without validation (NoValidate).
                        if (bValidate)
                        {
                            Debug.WriteLine(string.Format("[DTM Add with Validation] Project ID {0}, COMM DTM GUID {1}, DEVICE GUID {2}, DTM ID {3}", frameProject.ProjectID, commDtmGuid.ToString(), objectGuid.ToString(), dtmListItem.DTMID));

                            topologyNode = frameProject.Topology.AddDTM(dtmListItem.DTMID, stCommDtmId, stChannelID, DTMAddActionEnum.ValidatePasteContinue);
                        }
                        else
                        {
                            Debug.WriteLine(string.Format("[DTM Add silently] Project ID {0}, COMM DTM GUID {1}, DEVICE GUID {2}, DTM ID {3}", frameProject.ProjectID, commDtmGuid.ToString(), objectGuid.ToString(), dtmListItem.DTMID));

                            topologyNode = frameProject.Topology.AddDTM(dtmListItem.DTMID, stCommDtmId, stChannelID, DTMAddActionEnum.NoValidate);
                        }

                        Debug.WriteLine("[DTM Add] Success...");
                    }

                    // Only a returned node counts as success; the tree object is then renamed to
                    // match the added DTM.
                    if (topologyNode != null)
                    {
                        RenameDtm(objectGuid);
                        bRet = true;
                    }
                }
                catch
                {
                    // The exception is not rethrown here; the finally block turns every failure
                    // into one FdtException with a readable message.
                    bRet = false;
                }
                finally
                {
                    // On failure the DTM is logged, removed from the frame project's DTM list and
                    // unmapped, then an error dialog appears only for paste or import before the
                    // exception is raised.
                    if (!bRet)
                    {
                        string stDtmId = dtmListItem.DTMID;
                        string stErrorMessage = string.Format(Strings.ErrorAddingDtmtoProject, dtmListItem.DTMTypeInfo.Name);

                        LogEvent(LogEventTypeEnum.Error, this.ToString(), stErrorMessage, null);

                        frameProject.DTMs.RemoveDTM(stDtmId, true);
                        _dtmIdToObjectGuid.Remove(stDtmId);

                        if (bShowDtmOpenError)
                        {
                            stErrorMessage += "\r\n\r\n" + string.Format(Strings.WarningCommDtmCannotBeOpenedTooManyDtms, Strings.CommandCheckDtmInstances_Name);
                        }

                        if (bIsPasteOrImport)
                        {
                            APEnvironment.MessageService.Error(stErrorMessage, "WarningCommDtmCannotBeOpenedTooManyDtms");
                        }

                        throw new FdtException(stErrorMessage);
                    }
                }
            }
            
            return bRet;
        }

        /// <summary>
        /// to get the Comm DTM object guid, it must be a top level guid...
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        private Guid GetCommChannelDeviceObjectGuid(int nProjectHandle, Guid objectGuid, string stName)
        {
            // Same lookup as the overload below, discarding the selected channel ID.
            string stChannelID = string.Empty;
            return GetCommChannelDeviceObjectGuid(nProjectHandle, objectGuid, stName, out stChannelID);
        }

        /// <summary>
        /// to get the Comm DTM object guid, it must be a top level guid...
        /// </summary>
        private Guid GetCommChannelDeviceObjectGuid(int nProjectHandle, Guid objectGuid, string stName, out string stChannelID)
        {
            // Walks up the parent chain from objectGuid. A parent whose guid is a value in
            // DtmIdDictionary, or that has both dtmProgID and dtmType attributes, is returned as
            // the comm DTM. For example, device D under C under root R returns C if C is known; if
            // the walk reaches the root without a match and stName is non-null, the user chooses
            // among root DTMs that have channels.
            stChannelID = string.Empty;
            IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            while (metaObjectStub != null)
            {
                // search in scanning list for a predecessor koop
                if (DtmIdDictionary.ContainsValue(metaObjectStub.ParentObjectGuid))
                {
                    return metaObjectStub.ParentObjectGuid;
                }
                else
                {
                    // A non-empty parent becomes the current stub and the loop continues from it
                    // when its attributes do not mark it as a DTM.
                    if (metaObjectStub.ParentObjectGuid != Guid.Empty)
                    {
                        // to claim a predecessor
                        metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaObjectStub.ParentObjectGuid);

                        IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle, metaObjectStub.ObjectGuid).Object as IDeviceObject;
                        if (deviceObject != null && deviceObject.Attributes["dtmProgID"] != null && deviceObject.Attributes["dtmType"] != null)
                        {
                            return metaObjectStub.ObjectGuid;
                        }
                    }
                    else
                    {
                        // in case of no attached comm DTM, the user should be able to select a host comm DTM
                        if (stName != null)
                        {
                            SelectCommDtmForm selectCommDtmForm = new SelectCommDtmForm(stName);
                            List<CommDtmInfo> commDtmInfoList = new List<CommDtmInfo>();
                            // Collects every root DTM node of every cached frame project whose DTM
                            // ID is mapped and whose proxy reports comm channels.
                            foreach (IFrameProject frameProject in _frameProjects.Values)
                            {
                                foreach (ITopologyNode node in frameProject.Topology.RootNodes)
                                {
                                    IDTMTopologyNode dtmNode = node as IDTMTopologyNode;
                                    if (dtmNode != null)
                                    {
                                        Guid guid = Guid.Empty;
                                        if (_dtmIdToObjectGuid.TryGetValue(dtmNode.NodeID, out guid))
                                        {
                                            IDTMProxy dtmProxy = GetDtmProxy(nProjectHandle, guid);
                                            if (dtmProxy != null)
                                            {
                                                if (dtmProxy.HasCommChannels)
                                                {
                                                    Dictionary<string, BusCategory[]> channelInfo = new Dictionary<string, BusCategory[]>();
                                                    foreach (ICommChannelProxy channel in dtmProxy.CommChannels)
                                                    {
                                                        channelInfo.Add(channel.ChannelID, channel.SupportedProtocols);
                                                    }

                                                    commDtmInfoList.Add(new CommDtmInfo(GetDtmDeviceTreeName(guid, false), guid, channelInfo, dtmProxy.DTMDeviceTypeInfo));
                                                }

                                                // Disposed with the proxy's own guid.
                                                DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, guid);
                                            }
                                        }
                                    }
                                }
                            }

                            // Both an empty candidate list and a cancelled dialog end with
                            // Guid.Empty; the error message appears only when
                            // APEnvironment.Engine.Frame is set.
                            if (commDtmInfoList.Count > 0)
                            {
                                selectCommDtmForm.Initialize(commDtmInfoList.ToArray());
                                if (selectCommDtmForm.ShowDialog() == DialogResult.OK)
                                {
                                    // The chosen channel is returned through the out parameter
                                    // together with the chosen comm DTM guid.
                                    stChannelID = selectCommDtmForm.SelectedChannelID;
                                    return selectCommDtmForm.SelectedCommDtmGuid;
                                }
                                else
                                {
                                    // cancel import of dtm projects, when a new DTM is to be added
                                    if (APEnvironment.Engine.Frame != null)
                                    {
                                        APEnvironment.MessageService.Error(Strings.ErrorNoMatchingCommDtmFound, "ErrorNoMatchingCommDtmFound");
                                    }
                                }
                            }
                            else
                            {
                                if (APEnvironment.Engine.Frame != null)
                                {
                                    APEnvironment.MessageService.Error(Strings.ErrorNoMatchingCommDtmFound, "ErrorNoMatchingCommDtmFound");
                                }
                            }
                        }

                        return Guid.Empty;
                    }
                }
            }

            // Also reached when a meta object stub lookup returns null during the walk.
            return Guid.Empty;
        }

        /// <summary>
        /// create a type info provider out of an old object meta data
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="DtmObjectGuid"></param>
        /// <returns></returns>
        private TypeInfoProvider CreateTypeInfoProvider(int nProjectHandle, Guid DtmObjectGuid, bool bIgnoreLazyAttribute, out bool bIgnoreDtmProcessChannels)
        {
            // Returns null when the object is not a device object, when the lazy attribute parses
            // as true and is not ignored, or when any of the four required attributes is missing.
            bIgnoreDtmProcessChannels = false;

            IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, DtmObjectGuid).Object as IDeviceObject;
            if (deviceObject == null)
            {
                return null;
            }

            string stDTMType = deviceObject.Attributes["dtmType"];
            string stDTMProgID = deviceObject.Attributes["dtmProgID"];
            string stDTMDeviceTypeInfo = deviceObject.Attributes["dtmDeviceTypeInfo"];
            string stSupportedFdtVersion = deviceObject.Attributes["supportedFdtVersion"];

            string stDtmProcessChannels = deviceObject.Attributes["ignoreDtmProcessChannels"];

            string sLazyAttribute = deviceObject.Attributes["dtmAllowLazyAddingRemoving"];

            bool bLazyAttribute = false;
            // A lazy attribute that is missing or fails bool.TryParse counts as not lazy.
            if (!bIgnoreLazyAttribute && bool.TryParse(sLazyAttribute, out bLazyAttribute) && bLazyAttribute)
            {
                // the DTM is lazy, don't add it again
                return null;
            }

            if (stDTMType != null && stDTMProgID != null && stDTMDeviceTypeInfo != null && stSupportedFdtVersion != null)
            {
                Initialize();

                // Compared case-insensitively, so "True" and "TRUE" set the flag while "yes" does
                // not; the flag stays false whenever null is returned.
                if (stDtmProcessChannels != null && 
                    stDtmProcessChannels.ToUpperInvariant() == "TRUE")
                {
                    bIgnoreDtmProcessChannels = true;
                }

                // The stored type string is mapped to a DtmCategory and the version text is parsed
                // before the provider is built from the four values.
                DtmCategory dtmCategory = FdtHelper.ConvertOldDtmTypeToNewType(stDTMType);
                FDTVersion supportedFdtVersion = FDTVersion.Parse(stSupportedFdtVersion);

                return TypeInfoProvider.Create(dtmCategory, stDTMProgID, stDTMDeviceTypeInfo, supportedFdtVersion);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Returns an existing root channel node whose ChannelID equals the comm guid string;
        /// otherwise it registers a new channel under that string.
        /// </summary>
        private ICommChannelNode FindCommChannelNode(Guid commDtmGuid, IFrameProject frameProject)
        {
            if (frameProject != null)
            {
                foreach (ITopologyNode node in frameProject.Topology.RootNodes)
                {
                    ICommChannelNode channel = node as ICommChannelNode;
                    if (channel != null && channel.ChannelID == commDtmGuid.ToString())
                    {
                        return channel;
                    }
                }

                try 
                {
                    if (commDtmGuid != Guid.Empty)
                    {
                        // Set only while RegisterCommChannel runs, so GetDeviceObjectGuid maps the
                        // guid string back to this comm DTM; the finally block clears it.
                        _pendingCommDtmObjectGuid = commDtmGuid;
                        return frameProject.Topology.RegisterCommChannel(commDtmGuid.ToString());
                    }
                }
                catch
                {
                }
                finally
                {
                    _pendingCommDtmObjectGuid = Guid.Empty;
                }
            }

            // Reached for a null frame project, an empty guid or a failed registration; each logs
            // a debug message and returns null.
            FdtHelper.LogFdtMessage(LogEventTypeEnum.Debug, this.ToString(), Strings.ErrorAddingCommDtm);
            return null;

        }

        /// <summary>
        /// Access information of the current user as held by the access control object.
        /// </summary>
        internal UserInformation CurrentUserInformation
        {
            get { return _accessControl.CurrentUserInfo; }
        }
        #endregion

        #region helpers

        /// <summary>
        /// Returns the tree name of the parent DTM recorded in the object's DTM property. It
        /// returns "-" when the property is missing, when the parent is the object itself, when the
        /// parent stub is null or when any lookup throws.
        /// </summary>
        internal string GetCommDtmName(Guid objectGuid)
        {
            try
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nFdtProjectHandle, objectGuid);

                FdtObjectProperty2 fdtObjectProperty = metaObjectStub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2;
                if (fdtObjectProperty != null && fdtObjectProperty.ParentDtmGuid != objectGuid)
                {
                    IMetaObjectStub dtmMetaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nFdtProjectHandle, fdtObjectProperty.ParentDtmGuid );
                    if (dtmMetaObjectStub != null)
                    {
                        return dtmMetaObjectStub.Name;
                    }
                }
            }
            catch
            {
            }

            return "-";
        }

        /// <summary>
        /// get the DTM ID from the dictionary by a given device object guid
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        private string GetDtmIDFromDictionary(Guid objectGuid)
        {
            // Reverse lookup by linear scan; if several DTM IDs map to the same guid, the first in
            // enumeration order wins. An empty guid or no match gives an empty string.
            if (objectGuid != Guid.Empty)
            {
                foreach (KeyValuePair<string, Guid> item in _dtmIdToObjectGuid)
                {
                    if (item.Value == objectGuid)
                    {
                        return item.Key;
                    }
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// get the DTM ID from meta object by a given device object guid
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        internal string GetDtmIDFromMetaObject(int nProjectHandle, Guid objectGuid)
        {
            string stDeviceName = string.Empty;
            return GetDtmIDFromMetaObject(nProjectHandle, objectGuid, out stDeviceName);
        }

        /// <summary>
        /// get the DTM ID from meta object by a given device object guid
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        private string GetDtmIDFromMetaObject(int nProjectHandle, Guid objectGuid, out string stDeviceName)
        {
            stDeviceName = string.Empty;

            try
            {
                // A handle of -1 or an empty guid is treated as unset and gives an empty ID
                // without any lookup.
                if (objectGuid != Guid.Empty && nProjectHandle != -1)
                {
                    IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                    if (metaObjectStub != null)
                    {
                        // Only device objects carrying the DTM object property yield an ID; the
                        // device name is filled only in that case.
                        if (typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                        {
                            FdtObjectProperty2 fdtObjectProperty = metaObjectStub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2;
                            if (fdtObjectProperty != null)
                            {
                                stDeviceName = metaObjectStub.Name;
                                return fdtObjectProperty.DtmID;
                            }
                        }
                    }
                }
            }
            catch
            {
            }

            return string.Empty;
        }

        /// <summary>
        /// get the device tree name from meta object by a given device object guid
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="bAddBrackets"></param>
        /// <returns></returns>
        internal string GetDtmDeviceTreeName(Guid objectGuid, bool bAddBrackets)
        {
            // Checks existence first so an unknown guid yields an empty string. The bracketed form
            // ends with a space, for example "[Drive1] ", so it can prefix a message directly.
            if (APEnvironment.ObjectMgr.ExistsObject(_nFdtProjectHandle, objectGuid))
            {
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nFdtProjectHandle, objectGuid);
                if (metaObjectStub != null && metaObjectStub.Name != String.Empty)
                {
                    if (bAddBrackets)
                    {
                        return "[" + metaObjectStub.Name + "] ";
                    }
                    return metaObjectStub.Name;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// get the device tree name from meta object by a given DTM ID
        /// </summary>
        /// <param name="stDtmID"></param>
        /// <param name="bAddBrackets"></param>
        /// <returns></returns>
        private string GetDtmDeviceTreeName(string stDtmID, bool bAddBrackets)
        {
            Guid objectGuid = Guid.Empty;

            // DTM IDs that are not mapped to a device object give an empty name.
            if (_dtmIdToObjectGuid.TryGetValue(stDtmID, out objectGuid))
            {
                return GetDtmDeviceTreeName(objectGuid, bAddBrackets);
            }

            return string.Empty;
        }

        /// <summary>
        /// get the device tree node from ASE -> can be used to find the device object of a selected IEC element
        /// </summary>
        /// <returns></returns>
        private ISVNode GetSelectedDeviceTreeNode()
        {
            // Yields a node only when exactly one tree node is selected in the primary project; no
            // project, no selection or several selected nodes give null.
            IProject project = APEnvironment.Engine.Projects.PrimaryProject;

            if (project == null)
            {
                return null;
            }

            if (project.SelectedSVNodes == null || project.SelectedSVNodes.Length != 1)
            {
                return null;
            }

            return project.SelectedSVNodes[0];
        }

        private bool AddedObjectHasBeenCopiedOrPasted(Guid objectGuid)
        {
            // True when the guid is in either the paste list or the copy list.
            if (_dtmGuidsToPaste.Contains(objectGuid) ||
                _dtmGuidsToCopy.Contains(objectGuid))
            {
                return true ;
            }
            return false;
        }

        /// <summary>
        /// a need method for the command storage, which is used by commands copy and paste:
        /// is the selected object a device object with one or more childs?
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        internal bool SelectedObjectHasChildsAndIsDeviceObject(out int nProjectHandle, out Guid objectGuid)
        {
            // Only direct children are checked. The out values are filled as soon as the selected
            // node is known to be a device object, so they are set even when the method then
            // returns false because no child carries the DTM property.
            nProjectHandle = 0;
            objectGuid = Guid.Empty;

            // the selected object has childs?
            ISVNode selectedNode = GetSelectedDeviceTreeNode();
            if (selectedNode != null && selectedNode.ChildCount > 0)
            {
                // get the meta object, selected object could have childs and could be a fdt device object
                IMetaObjectStub metaObjectStub = selectedNode.GetMetaObjectStub();
                if (metaObjectStub == null || !typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    return false;
                }

                nProjectHandle = metaObjectStub.ProjectHandle;
                objectGuid = metaObjectStub.ObjectGuid;

                IMetaObjectStub stub = null;
                for (int i = 0; i < selectedNode.ChildCount; i++)
                {
                    stub = selectedNode.GetChild(i).GetMetaObjectStub();
                    if (stub != null && stub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) != null)
                    {
                        // there is at least one DTM below of the selected object, so all is done
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// a need method for the command storage, which is used by commands delete, cut and copy
        /// is the selected object a DTM object?
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        internal bool IsSelectedObjectDtmHost(out int nProjectHandle, out Guid objectGuid)
        {
            // Besides answering, this updates FdtProjectHandle from the primary project whenever
            // one exists.
            ISVNode selectedNode = GetSelectedDeviceTreeNode();

            nProjectHandle = -1;
            if (APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                nProjectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                FdtProjectHandle = nProjectHandle;
            }

            objectGuid = Guid.Empty;

            if (selectedNode == null)
            {
                // With no selection the result is true with an empty guid and the primary project
                // handle, or -1 if there is no project.
                return true;
            }
            
            nProjectHandle = selectedNode.ProjectHandle;
            objectGuid = selectedNode.ObjectGuid;

            IMetaObjectStub metaObjectStub = selectedNode.GetMetaObjectStub();

            // Objects whose type is named ExplicitConnector pass this check along with device
            // objects; every other type gives false.
            if (metaObjectStub == null || (!metaObjectStub.ObjectType.Name.Equals("ExplicitConnector") && !typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType)))
            {
                return false;
            }

            FdtObjectProperty2 fdtObjectProperty = metaObjectStub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2;
            // A device object without the DTM property counts as true.
            if (fdtObjectProperty == null)
            {
                return true;
            }

            // For a DTM object the category decides: Host and Device give true; other categories,
            // an unknown DTM ID or a missing frame project give false.
            IFrameProject frameProject = FdtHelper.GetFrameProject(fdtObjectProperty.DtmID);
            if (frameProject != null)
            {
                IDTMListItem dtmListItem = frameProject.DTMs[fdtObjectProperty.DtmID];
                if (dtmListItem != null)
                {
                    if (dtmListItem.DTMTypeInfo.DTMType == DtmCategory.Host ||
                        dtmListItem.DTMTypeInfo.DTMType == DtmCategory.Device)
                    {
                        return true;
                    }
                }

                return false;
            }
            
            return false;
        }

        /// <summary>
        /// is the selected object a DTM object?
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        internal bool IsSelectedObjectDtmEnabled(out int nProjectHandle, out Guid objectGuid)
        {
            // True only for a single selected device object carrying the DTM object property; the
            // out values are set whenever the selection is a device object.
            nProjectHandle = -1;
            objectGuid = Guid.Empty;

            ISVNode selectedNode = GetSelectedDeviceTreeNode();

            if (selectedNode != null)
            {
                IMetaObjectStub metaObjectStub = selectedNode.GetMetaObjectStub();

                if (metaObjectStub == null || !typeof(IDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
                {
                    return false;
                }

                nProjectHandle = metaObjectStub.ProjectHandle;
                objectGuid = metaObjectStub.ObjectGuid;

                if (metaObjectStub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2 != null)
                {
                    return true;
                }

                return false;
            }

            return false;
        }

        /// <summary>
        /// Collects the busCategory attribute of every element whose qualified name is
        /// fdt:BusCategory, so elements with another prefix are not found. Duplicates are kept, a
        /// null document yields an empty list, and XmlConvert.ToGuid throws FormatException for a
        /// value that is not a guid.
        /// </summary>
        private List<Guid> GetProtocolIDsFromParameterXml(System.Xml.XmlDocument xml)
        {
            List<Guid> protocolIDs = new List<Guid>();
            if (xml != null)
            {
                XmlNodeList xmlNodeList = xml.GetElementsByTagName("fdt:BusCategory");
                foreach (XmlNode xmlNode in xmlNodeList)
                {
                    foreach (XmlAttribute attribute in xmlNode.Attributes)
                    {
                        if (attribute.Name.Equals("busCategory"))
                        {
                            protocolIDs.Add(System.Xml.XmlConvert.ToGuid(attribute.Value));
                        }
                    }
                }
            }

            return protocolIDs;
        }

        #endregion helper

    }
}
