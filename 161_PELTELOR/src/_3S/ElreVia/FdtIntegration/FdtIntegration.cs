using System;
using System.Collections.Generic;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Utilities;

using Fdt.Frame.ImportExport;
using Fdt.Frame.Ui;
using Fdt.Dtm;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Exceptions;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public partial class FdtIntegration : IFdtIntegration7
    {
        #region Event Handler

        /// <summary>
        /// Event Handler: OnObjectAdded
        /// New device added
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            if (_bDtmImportIsInProgress == false)
            {
                IMetaObjectStub addedObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                if (addedObjectStub != null)
                {
                    if (typeof(IDeviceObject).IsAssignableFrom(addedObjectStub.ObjectType))
                    {
                        _pendingDeviceObjectGuid = e.ObjectGuid;
                        if (AddedObjectHasBeenCopiedOrPasted(e.ObjectGuid) == true)
                        {
                            return;
                        }

                        bool bSelection = false;
                        TypeInfoProvider typeInfoProvider = CreateTypeInfoProvider(e.ProjectHandle, e.ObjectGuid, false, out bSelection);
                        if (typeInfoProvider == null)
                        {
                            _pendingDeviceObjectGuid = Guid.Empty;
                            return;
                        }

                        _nFdtProjectHandle = e.ProjectHandle;
                        IFrameProject frameProject = null;
                        string strDtmLabel = string.Empty;

                        /* ***** NEW FRAME PROJECT ***** */
                        Guid DeviceObjectGuid = e.ObjectGuid;
                        if (typeInfoProvider.DTMType == DtmCategory.Communication)
                        {
                            frameProject = GetCreateFrameProject(e.ProjectHandle, e.ObjectGuid);
                        }
                        else
                        {
                            DeviceObjectGuid = GetCommChannelDeviceObjectGuid(e.ProjectHandle, e.ObjectGuid, typeInfoProvider.Name, out strDtmLabel);
                            if (DeviceObjectGuid != Guid.Empty)
                            {
                                frameProject = FdtHelper.GetFrameProject(GetDtmIDFromMetaObject(e.ProjectHandle, DeviceObjectGuid));
                                if (frameProject == null)
                                {
                                    frameProject = GetCreateFrameProject(e.ProjectHandle, DeviceObjectGuid);
                                }
                            }
                        }

                        if (frameProject != null)
                        {
                            try
                            {
                                IDTMListItem newDtmStub = null;
                                if (DtmInstanceController.LockDtmInstance(e.ObjectGuid, false, false, true, true, false))
                                {
                                    if ((_movableDtmsStorage.ContainsExportData(e.ObjectGuid) == true) &&
                                        (_dtmIdToObjectGuid.ContainsValue(e.ObjectGuid) == false))
                                    {
                                        Fdt.Frame.ImportExport.DtmNode dtmNodeFromStorage = _movableDtmsStorage.TakeExportedDataFromStorage(e.ObjectGuid, false);
                                        if (dtmNodeFromStorage != null)
                                        {
                                            newDtmStub = frameProject.DTMs.ImportDTM(dtmNodeFromStorage);
                                        }
                                    }
                                    else
                                    {
                                        newDtmStub = frameProject.DTMs.AddDtm(typeInfoProvider);
                                        _pendingDtmID = newDtmStub.DTMID;
                                    }
                                }

                                if (newDtmStub != null)
                                {
                                    UpdateDtmObjectProperty(e.ProjectHandle, e.ObjectGuid, DeviceObjectGuid, frameProject.ProjectID);
                                    AddDtmToTopology(true, false, newDtmStub, frameProject, e.ProjectHandle,
                                        e.ObjectGuid, DeviceObjectGuid, addedObjectStub.Name, strDtmLabel);

                                    if ((_topologyResolver != null) && (_topologyResolver.IsCleaningUp == false))
                                    {
                                        string strMessedUpDtms = string.Empty;
                                        for (int i = 0; i < _topologyResolver.MessedUpDtms.Count - 1; i++)
                                        {
                                            strMessedUpDtms = strMessedUpDtms + _topologyResolver.MessedUpDtms[i].DtmDeviceTypeInfo.Name + "\n";
                                        }
                                        strMessedUpDtms = string.Format(Strings.PromptMessedUpTopology, strMessedUpDtms);

                                        DtmInstanceController.UnlockDtmInstance(e.ObjectGuid, true, true, true, true, true);
                                        DtmInstanceController.DisposeDtmInstance(newDtmStub.DTMID, e.ObjectGuid);

                                        if (FdtHelper.GetOemProductName() != FdtConstants.OEM_NAME_GARDENOR)
                                        {
                                            PromptResult promptResult = APEnvironment.MessageService.Prompt(strMessedUpDtms, PromptChoice.YesNo, PromptResult.No, "PromptMessedUpTopology");
                                            if (promptResult == PromptResult.Yes)
                                            {
                                                _topologyResolver.ConfigureCleaningAction(true, e.ProjectHandle, frameProject,
                                                    DeviceObjectGuid, addedObjectStub.Name, addedObjectStub.ObjectGuid);
                                            }
                                            else
                                            {
                                                _topologyResolver.ConfigureCleaningAction(false, e.ProjectHandle, frameProject,
                                                    DeviceObjectGuid, addedObjectStub.Name, addedObjectStub.ObjectGuid);
                                            }
                                        }
                                        else
                                        {
                                            _topologyResolver.ConfigureCleaningAction(true, e.ProjectHandle, frameProject,
                                                    DeviceObjectGuid, addedObjectStub.Name, addedObjectStub.ObjectGuid);
                                        }
                                    }
                                    else
                                    {
                                        try
                                        {
                                            IMetaObject dtmMetaObject = APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle, e.ObjectGuid);
                                            IDeviceObject io = dtmMetaObject.Object as IDeviceObject;
                                            CheckNodeID(e.ObjectGuid, io.DeviceIdentification.Type);
                                            if (!bSelection)
                                                CheckProcessChannels(e.ObjectGuid, io.DeviceIdentification.Type);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                }
                            }
                            catch (DTMNotInstalledException)
                            {
                                throw new FdtException(Strings.ErrorDtmNotInstalled);
                            }
                            catch (Exception ex)
                            {
                                DtmInstanceController.ClearDtmInstance(e.ObjectGuid);
                                throw ex;
                            }
                            finally
                            {
                                _pendingDeviceObjectGuid = Guid.Empty;
                                DtmInstanceController.UnlockDtmInstance(e.ObjectGuid, false, false, true, false, false);
                                DtmInstanceController.DisposeDtmInstance(e.ObjectGuid);
                            }
                        }
                        _pendingDeviceObjectGuid = Guid.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Event Handler: OnObjectModified
        /// This is where the replacement of a device is detected, where the device
        /// is imported to a project and where devices are copied or moved between projects.
        /// Handle pasting of projects that contain DTMs via copy/paste
        /// _dtmGuidsToCopy contains guids of devices that have been copy/pasted between frame projects. 
        /// </summary>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            bool bTopologyUpdated = false;

            if ((e.ProjectHandle == _nFdtProjectHandle) && (!_bDtmImportIsInProgress))
            {
                if ((_topologyResolver == null) || (!_topologyResolver.IsCleaningUp))
                {
                    IMetaObjectStub deviceObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                    if (deviceObjectStub != null)
                    {
                        if (typeof(IDeviceObject).IsAssignableFrom(deviceObjectStub.ObjectType))
                        {
                            if (deviceObjectStub.Properties.Length > 0)
                            {
                                // *** replacement of a dtm detected:
                                FdtImportExportProperty2 prop = deviceObjectStub.GetProperty(FdtConstants.GUID_IMPORTEXPORTPROPERTY_2) as FdtImportExportProperty2;
                                if ((prop != null) && (_dtmIdToObjectGuid.ContainsValue(e.ObjectGuid) == false) && (_pendingDeviceObjectGuid != e.ObjectGuid))
                                {
                                    try
                                    {
                                        IFrameProject frameProject = null;
                                        string strDtmLabel = string.Empty;
                                        Guid DeviceObjectGuid = e.ObjectGuid;

                                        Fdt.Frame.ImportExport.DtmNode dtmNode = DeserialiseDtmNode(prop.DtmImportExportData);
                                        if ((dtmNode.ChannelNodes != null) &&
                                            (dtmNode.ChannelNodes.Count > 0) &&
                                            (prop.DtmTypeString == "communication"))
                                        {
                                            _bDtmImportIsInProgress = true;
                                            frameProject = GetCreateFrameProject(e.ProjectHandle, e.ObjectGuid);
                                            _bDtmImportIsInProgress = false;
                                        }
                                        else
                                        {
                                            DeviceObjectGuid = GetCommChannelDeviceObjectGuid(e.ProjectHandle, e.ObjectGuid, dtmNode.DtmSystemGuiLabel, out strDtmLabel);
                                            frameProject = FdtHelper.GetFrameProject(GetDtmIDFromMetaObject(e.ProjectHandle, DeviceObjectGuid));
                                            if (frameProject == null)
                                            {
                                                frameProject = GetCreateFrameProject(_nFdtProjectHandle, DeviceObjectGuid, false);
                                            }
                                        }
                                        
                                        _pendingDeviceObjectGuid = e.ObjectGuid;
                                        _bDtmImportIsInProgress = true;
                                        IDTMListItem newDtmStub = frameProject.DTMs.ImportDTM(dtmNode);
                                        UpdateDtmObjectProperty(e.ProjectHandle, e.ObjectGuid, DeviceObjectGuid, frameProject.ProjectID);
                                        bTopologyUpdated = true;
                                        AddDtmToTopology(true, true, newDtmStub, frameProject, e.ProjectHandle,
                                            e.ObjectGuid, DeviceObjectGuid, deviceObjectStub.Name, strDtmLabel);
                                        _bDtmImportIsInProgress = false;
                                    }
                                    catch
                                    {
                                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, ToString(), Strings.ErrorImportingDtm);
                                        if (bTopologyUpdated == true)
                                        {
                                            _pendingDeviceObjectGuid = Guid.Empty;
                                            if (_topologyResolver == null)
                                            {
                                                _topologyResolver = new MessedUpTopologyResolver();
                                            }

                                            MessedUpDtm messedUpDtm = new MessedUpDtm(deviceObjectStub.Name, e.ObjectGuid, string.Empty, string.Empty, null);
                                            _topologyResolver.AddDtm(messedUpDtm);
                                            _topologyResolver.ConfigureCleaningAction(false, e.ProjectHandle, null, Guid.Empty, deviceObjectStub.Name, e.ObjectGuid);
                                            _topologyResolver.CleanUp();
                                            _topologyResolver = null;
                                        }
                                    }
                                    finally
                                    {
                                        _pendingDeviceObjectGuid = Guid.Empty;
                                        _bDtmImportIsInProgress = false;
                                    }
                                    return;
                                }

                                // Handle pasting of projects that contain DTMs via copy/paste

                                // ****** COPY/PASTE BETWEEN DIFFERENT FRAME PROJECTs *****
                                FdtObjectProperty2 Prop2 = deviceObjectStub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2;
                                if(Prop2 != null)
                                {
                                    if (_dtmGuidsToCopy.Contains(e.ObjectGuid))
                                    {
                                        _dtmGuidsToCopy.Remove(e.ObjectGuid);

                                        Guid DtmGuid = Guid.Empty;
                                        _dtmIdToObjectGuid.TryGetValue(Prop2.DtmID, out DtmGuid);

                                        // Move the dtm from the source to the target framework project
                                        IFrameProject fpSrc = FdtHelper.GetFrameProject(Prop2.DtmID);
                                        if (fpSrc != null)
                                        {
                                            IFrameProject fpTarge = null;
                                            Fdt.Frame.ImportExport.DtmNode dtmNode = null;

                                            try
                                            {
                                                dtmNode = fpSrc.DTMs.ExportDTM(Prop2.DtmID);
                                                if (dtmNode != null)
                                                {
                                                    string strDtmLabel = string.Empty;
                                                    Guid DeviceObjectGuid = e.ObjectGuid;
                                                    if ((dtmNode.ChannelNodes != null) && (dtmNode.ChannelNodes.Count > 0))
                                                    {
                                                        fpTarge = GetCreateFrameProject(e.ProjectHandle, e.ObjectGuid);
                                                    }
                                                    else
                                                    {
                                                        DeviceObjectGuid = GetCommChannelDeviceObjectGuid(e.ProjectHandle, e.ObjectGuid, dtmNode.DtmSystemGuiLabel, out strDtmLabel);
                                                        fpTarge = FdtHelper.GetFrameProject(GetDtmIDFromMetaObject(e.ProjectHandle, DeviceObjectGuid));
                                                        if (fpTarge == null)
                                                        {
                                                            fpTarge = GetCreateFrameProject(_nFdtProjectHandle, DeviceObjectGuid, false);
                                                        }
                                                    }

                                                    if (fpTarge != null)
                                                    {
                                                        IDTMListItem newDtmStub = null;
                                                        _pendingDeviceObjectGuid = e.ObjectGuid;
                                                        if (fpTarge.ProjectID != fpSrc.ProjectID)
                                                        {
                                                            IDTMListItem tempDtmStub = fpTarge.DTMs.ImportDTM(dtmNode);
                                                            if (tempDtmStub != null)
                                                            {
                                                                /* re-import to get new dtm id */
                                                                newDtmStub = fpTarge.DTMs.ImportDTM(dtmNode);
                                                                /* remove the temporary dtm from the target framework project */
                                                                fpTarge.DTMs.RemoveDTM(tempDtmStub.DTMID, true);
                                                            }
                                                        }
                                                        else
                                                        {
                                                            newDtmStub = fpTarge.DTMs.ImportDTM(dtmNode);
                                                        }

                                                        if (newDtmStub != null)
                                                        {
                                                            UpdateDtmObjectProperty(e.ProjectHandle, e.ObjectGuid, DeviceObjectGuid, fpTarge.ProjectID);
                                                            bool bForAddToTopology = ValidateOnPasteToTopology(e.ProjectHandle, e.ObjectGuid);

                                                            if (_pastingDtmObjectGuids.Contains(deviceObjectStub.ParentObjectGuid))
                                                            {
                                                                AddDtmToTopology(bForAddToTopology, true, newDtmStub, fpTarge, e.ProjectHandle,
                                                                    e.ObjectGuid, DeviceObjectGuid, deviceObjectStub.Name, strDtmLabel);
                                                            }
                                                            else
                                                            {
                                                                bTopologyUpdated = true;
                                                                AddDtmToTopology(bForAddToTopology, true, newDtmStub, fpTarge, e.ProjectHandle,
                                                                    e.ObjectGuid, DeviceObjectGuid, deviceObjectStub.Name, strDtmLabel);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                            catch
                                            {
                                                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, ToString(), "[" + deviceObjectStub.Name + "] " + Strings.ErrorCopyingDtm);
                                                
                                                if (bTopologyUpdated == true)
                                                {
                                                    if (_topologyResolver == null)
                                                    {
                                                        _topologyResolver = new MessedUpTopologyResolver();
                                                    }

                                                    MessedUpDtm messedUpDtm = new MessedUpDtm(deviceObjectStub.Name, e.ObjectGuid, string.Empty, string.Empty, null);
                                                    _topologyResolver.AddDtm(messedUpDtm);
                                                    _topologyResolver.ConfigureCleaningAction(false, e.ProjectHandle, null, Guid.Empty, deviceObjectStub.Name, e.ObjectGuid);
                                                }
                                            }
                                            finally
                                            {
                                                _pendingDeviceObjectGuid = Guid.Empty;
                                            }
                                        }
                                    }

                                    //  ****** MOVE BETWEEN DIFFERENT FRAME PROJECTs *****
                                    else if (_dtmGuidsToPaste.Contains(e.ObjectGuid))
                                    {
                                        _dtmGuidsToPaste.Remove(e.ObjectGuid);
                                        Fdt.Frame.ImportExport.DtmNode dtmNodeFromStorage = _movableDtmsStorage.TakeExportedDataFromStorage(e.ObjectGuid, false);
                                        if (dtmNodeFromStorage != null)
                                        {
                                            IFrameProject frameProject = null;
                                            string strDtmLabel = string.Empty;
                                            Guid DeviceObjectGuid = e.ObjectGuid;

                                            if ((dtmNodeFromStorage.ChannelNodes != null) &&
                                                (dtmNodeFromStorage.ChannelNodes.Count > 0))
                                            {
                                                frameProject = GetCreateFrameProject(e.ProjectHandle, e.ObjectGuid);
                                            }
                                            else
                                            {
                                                DeviceObjectGuid = GetCommChannelDeviceObjectGuid(e.ProjectHandle, e.ObjectGuid, dtmNodeFromStorage.DtmSystemGuiLabel, out strDtmLabel);
                                                frameProject = FdtHelper.GetFrameProject(GetDtmIDFromMetaObject(e.ProjectHandle, DeviceObjectGuid));
                                                if (frameProject == null)
                                                {
                                                    frameProject = GetCreateFrameProject(_nFdtProjectHandle, DeviceObjectGuid, false);
                                                }
                                            }

                                            // REImport dtmNode
                                            if (frameProject != null)
                                            {
                                                _pendingDeviceObjectGuid = e.ObjectGuid;
                                                try
                                                {
                                                    IDTMListItem newDtmStub = frameProject.DTMs.ImportDTM(dtmNodeFromStorage);
                                                    if (newDtmStub != null)
                                                    {
                                                        UpdateDtmObjectProperty(e.ProjectHandle, e.ObjectGuid, DeviceObjectGuid, frameProject.ProjectID);
                                                        bool bForAddToTopology = ValidateOnPasteToTopology(e.ProjectHandle, e.ObjectGuid);

                                                        if (_pastingDtmObjectGuids.Contains(deviceObjectStub.ParentObjectGuid))
                                                        {
                                                            AddDtmToTopology(bForAddToTopology, true, newDtmStub, frameProject, e.ProjectHandle,
                                                                e.ObjectGuid, DeviceObjectGuid, deviceObjectStub.Name, string.Empty);
                                                        }
                                                        else
                                                        {
                                                            bTopologyUpdated = true;
                                                            AddDtmToTopology(bForAddToTopology, true, newDtmStub, frameProject, e.ProjectHandle,
                                                                e.ObjectGuid, DeviceObjectGuid, deviceObjectStub.Name, string.Empty);
                                                        }
                                                    }
                                                }
                                                catch
                                                {
                                                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, ToString(), "[" + deviceObjectStub.Name + "] " + Strings.ErrorMovingDtm);

                                                    if (bTopologyUpdated == true)
                                                    {
                                                        if (_topologyResolver == null)
                                                        {
                                                            _topologyResolver = new MessedUpTopologyResolver();
                                                        }

                                                        MessedUpDtm messedUpDtm = new MessedUpDtm(deviceObjectStub.Name, e.ObjectGuid, string.Empty, string.Empty, null);
                                                        _topologyResolver.AddDtm(messedUpDtm);
                                                        _topologyResolver.ConfigureCleaningAction(false, e.ProjectHandle, null, Guid.Empty, deviceObjectStub.Name, e.ObjectGuid);
                                                    }
                                                }
                                                _pendingDeviceObjectGuid = Guid.Empty;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event Handler: OnObjectRemoving
        /// Device removed
        /// </summary>
        private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            if (e.ProjectHandle == _nFdtProjectHandle)
            {
                IMetaObjectStub removedObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
                if (typeof(IDeviceObject).IsAssignableFrom(removedObjectStub.ObjectType))
                {
                    IMetaObject removedObject = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid);
                    if(removedObject.Object is IDeviceObject)
                    {
                        string DtmID = GetDtmIDFromMetaObject(e.ProjectHandle, e.ObjectGuid);
                        if ((DtmID != string.Empty) && _dtmIdToObjectGuid.ContainsKey(DtmID))
                        {
                            string ExpGuid = null;
                            bool TopResolver = false;

                            if (_topologyResolver != null)
                            {
                                // As we now have undo we remove the dtm guid immediately.
                                _dtmIdToObjectGuid.Remove(DtmID);
                                TopResolver = true;
                                return;
                            }

                            Guid deviceObjectGuid;
                            try
                            {
                                deviceObjectGuid = FdtHelper.GetTopLevelDeviceObjectGuid(e.ProjectHandle, e.ObjectGuid);
                                if(APEnvironment.OnlineMgr.GetOnlineDevice(deviceObjectGuid).IsConnected)
                                {
                                    e.Cancel(new FdtException(Strings.ErrorRemovingDtmWhileOnline));
                                    return;
                                }
                            }
                            catch(Exception ex)
                            {
                                e.Cancel(ex);
                                return;
                            }

                            if (!DtmInstanceController.LockDtmInstance(e.ObjectGuid, false, false, true, false, false))
                            {
                                string strErrorMessage = string.Format(Strings.ErrorTooManyOpenDtms, Strings.CommandCheckDtmInstances_Name);
                                e.Cancel(new FdtException(strErrorMessage));
                                return;
                            }

                            Guid CommChannelGuid = FdtHelper.GetCommChannelGuidFromMetaObject(e.ProjectHandle, e.ObjectGuid, true);
                            if (CommChannelGuid == Guid.Empty)
                            {
                                CommChannelGuid = GetCommChannelDeviceObjectGuid(e.ProjectHandle, e.ObjectGuid, removedObject.Name);
                            }

                            try
                            {
                                IFrameProject frameProject = FdtHelper.GetFrameProject(DtmID);

                                // project may already have been removed
                                if (frameProject != null)
                                {
                                    IDTMListItem dtm = frameProject.DTMs[DtmID];
                                    ICommChannelNode cnn = null;
                                    if (dtm != null)
                                    {
                                        if ((dtm.DTMTypeInfo.DTMType != DtmCategory.Communication))
                                        {
                                            // get device otherwise remove connector
                                            ExpGuid = GetDtmIDFromMetaObject(e.ProjectHandle, CommChannelGuid);
                                            if (ExpGuid == string.Empty)
                                            {
                                                ExpGuid = CommChannelGuid.ToString();
                                            }
                                        }
                                        else
                                        {
                                            if ((removedObject.SubObjectGuids.Length == 0) && (frameProject.Topology.AllNodes.Count() > 1))
                                            {
                                                e.Cancel(new FdtException(Strings.WarningCommDtmCannotBeRemoved));
                                                DtmInstanceController.UnlockDtmInstance(e.ObjectGuid, false, false, true, false, false);
                                                return;
                                            }
                                        }

                                        if (dtm.DTMState != DTMStateEnum.DtmStateCreated)
                                        {
                                            IDTMProxy dtmProxy = GetDtmProxy(e.ProjectHandle, e.ObjectGuid);
                                            if (dtmProxy != null)
                                            {
                                                if (dtmProxy.IsOnline == true)
                                                {
                                                    e.Cancel(new FdtException(Strings.ErrorRemovingDtmWhileOnline));
                                                    DtmInstanceController.UnlockDtmInstance(e.ObjectGuid, false, false, true, false, false);
                                                    DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, e.ObjectGuid);
                                                    return;
                                                }
                                                else if (dtmProxy.IsGUIOpened)
                                                {
                                                    dtmProxy.CloseAllGUIs();
                                                }
                                                DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, e.ObjectGuid);
                                            }
                                        }

                                        bool bTopologyRemove = true;
                                        if (_removingDtmObjectGuids.Contains(removedObjectStub.ParentObjectGuid))
                                        {
                                            bTopologyRemove = false;
                                        }
                                        else if(_removingDtmObjectGuids.Contains(e.ObjectGuid) == true)
                                        {
                                            _removingDtmObjectGuids.Remove(e.ObjectGuid);
                                        }

                                        if (bTopologyRemove == true)
                                        {
                                            frameProject.Topology.RemoveDTM(DtmID, ExpGuid, bTopologyRemove);
                                        }

                                        frameProject.DTMs.RemoveDTM(DtmID, true);
                                        FdtHelper.RemoveAuxiliaryTopologyRecord(DtmID, e.ProjectHandle, frameProject.ProjectID);
                                        FdtHelper.RemoveProjectTopologyRecord(DtmID, e.ObjectGuid.ToString(), frameProject.ProjectID, e.ProjectHandle);

                                        // empty comm dtm --> remove this instance as well
                                        if ((cnn != null) && (frameProject.Topology.AllNodes.Count() == 1))
                                        {
                                            frameProject.Topology.UnregisterCommChannel(cnn.ChannelID);
                                            FdtHelper.RemoveAuxiliaryTopologyRecord(cnn.ChannelID, e.ProjectHandle, frameProject.ProjectID);
                                            FdtHelper.RemoveProjectTopologyRecord(cnn.ChannelID, ExpGuid, frameProject.ProjectID, e.ProjectHandle);
                                        }

                                        if (_dtmIdToObjectGuid.ContainsKey(DtmID))
                                        {
                                            _dtmIdToObjectGuid.Remove(DtmID);
                                        }

                                        // remove project if its DTM was removed and 
                                        //this it is not required anymore
                                        if ((frameProject.Topology.AllNodes.Count() == 0) &&
                                            (frameProject.ProjectName == frameProject.ProjectID))
                                        {
                                            _frameProjects.Remove(new Guid(frameProject.ProjectID));
                                        }

                                        TopResolver = true;   
                                    }
                                }
                                else
                                {
                                    TopResolver = true;
                                }
                            }
                            catch
                            {
                                // may happen if topology has been removed already
                            }
                            finally
                            {
                                if (!TopResolver)
                                {
                                    bool bSelection;

                                    TypeInfoProvider typeInfoProvider = CreateTypeInfoProvider(e.ProjectHandle, e.ObjectGuid, false, out bSelection);
                                    string strErrorMessage = string.Empty;
                                    if (typeInfoProvider != null)
                                    {
                                        strErrorMessage = string.Format(Strings.ErrorRemovingDTMfromProject, typeInfoProvider.Name, removedObject.Name);
                                    }
                                    else
                                    {
                                        strErrorMessage = string.Format(Strings.ErrorRemovingDTMfromProject, "<unknown>", removedObject.Name);
                                    }

                                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, ToString(), strErrorMessage);
                                    e.Cancel(new FdtException(strErrorMessage));
                                }
                                else
                                {
                                    DtmInstanceController.ClearDtmInstance(e.ObjectGuid);
                                    DtmInstanceController.DisposeDtmInstance(e.ObjectGuid);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event Hander: ObjectLoaded
        /// this handler is responisble for loading FDT ojbects in the project tree.
        /// Loading objects must be done here instead of the runtime event handlers
        /// and this handler must not be overwritten.
        /// </summary>
        private void OnObjectLoaded(object sender, ObjectEventArgs e)
        {
            IMetaObjectStub objectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (APEnvironment.Engine.Projects.PrimaryProject != null && e.ProjectHandle == APEnvironment.Engine.Projects.PrimaryProject.Handle && objectStub != null && 
                typeof(IDeviceObject).IsAssignableFrom(objectStub.ObjectType))
            {
                FdtObjectProperty2 fdtProp = objectStub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY_2) as FdtObjectProperty2;
                DTMObjectProperty prop = objectStub.GetProperty(FdtConstants.GUID_DTMOBJECTPROPERTY) as DTMObjectProperty; // older property format

                if (fdtProp != null)
                {
                    Initialize();
                    _nFdtProjectHandle = e.ProjectHandle;
                    _dtmIdToObjectGuid[fdtProp.DtmID] = e.ObjectGuid;

                    if (fdtProp.ProjectID == fdtProp.ParentDtmGuid.ToString())  //Comm Channel
                    {
                        if (!_pendingFrameProjectGuids.Contains(fdtProp.ParentDtmGuid))
                            _pendingFrameProjectGuids.Add(fdtProp.ParentDtmGuid);
                    }
                    else if (e.ObjectGuid == fdtProp.ParentDtmGuid) // slave channel
                    {
                        if (!_pendingFrameProjectGuids.Contains(e.ObjectGuid))
                            _pendingFrameProjectGuids.Add(e.ObjectGuid);
                    }
                    else
                    {
                        Guid guid = Guid.Empty;
                        guid = FdtHelper.GetTopLevelDeviceObjectGuid(_nFdtProjectHandle, e.ObjectGuid);
                        if (fdtProp.ProjectID == guid.ToString() && !_pendingFrameProjectGuids.Contains(guid))
                            _pendingFrameProjectGuids.Add(guid);

                    }
                }
                else if (prop != null)
                {
                    Initialize();
                    _nFdtProjectHandle = e.ProjectHandle;
                    _dtmIdToObjectGuid[prop.DtmID] = e.ObjectGuid;

                    if (prop.ProjectID == prop.ParentDtmGuid.ToString())  //Comm Channel
                    {
                        if (!_pendingOldFrameProjectGuids.Contains(prop.ParentDtmGuid))
                            _pendingOldFrameProjectGuids.Add(prop.ParentDtmGuid);
                    }
                    else if (e.ObjectGuid == prop.ParentDtmGuid) // slave channel
                    {
                        if (!_pendingOldFrameProjectGuids.Contains(e.ObjectGuid))
                            _pendingOldFrameProjectGuids.Add(e.ObjectGuid);
                    }
                    else
                    {
                        Guid guid = Guid.Empty;
                        guid = FdtHelper.GetTopLevelDeviceObjectGuid(_nFdtProjectHandle, e.ObjectGuid);
                        if (prop.ProjectID == guid.ToString() && !_pendingOldFrameProjectGuids.Contains(guid))
                            _pendingOldFrameProjectGuids.Add(guid);
                    }
                }
            }
        }


        /// <summary>
        /// Event Handler: AfterEndCompoundAction
        /// Cleans up a messed up topology once the compound action has ended.
        /// </summary>
        private void AfterEndCompoundAction(object sender, EventArgs e)
        {
            if (_topologyResolver != null)
            {
                if (!_topologyResolver.IsCleaningUp)
                {
                    _pendingDeviceObjectGuid = Guid.Empty;
                    _topologyResolver.CleanUp();

                    if ((_undoManager != null) && (_topologyResolver.MessedUpDtms.Count > 0))
                    {
                        _undoManager.Clear();
                    }

                    _topologyResolver = null;
                }
            }
        }

        /// <summary>
        /// Event Handler: OnNodesCopying
        /// DTMs cannot be copied when they are online or when the DTM GUI is open.
        /// </summary>
        private void OnNodesCopying(object sender, SVNodesCopyingEventArgs e)
        {
            if (_nFdtProjectHandle == e.ProjectHandle)
            {
                try
                {
                    foreach (Guid guid in e.ObjectsToCopy)
                    {
                        if (IsObjectDtmEnabled(e.ProjectHandle, guid) == true)
                        {
                            if (DtmInstanceController.LockDtmInstance(guid, false, false, true, false, false))
                            {
                                IDTMProxy dtmProxy = GetDtmProxy(e.ProjectHandle, guid);
                                if (dtmProxy != null)
                                {
                                    IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, guid);

                                    if (dtmProxy.DTMState != DTMStateEnum.DtmStateReady)
                                    {
                                        SystemInstances.MessageService.Error(Strings.ErrorExportingCopyingDtmOnline + " (" + stub.Name + ")", "ErrorCopyingDtmWhileOnline");
                                        e.ObjectsToCopy.Clear();
                                    }
                                    else if (APEnvironment.Engine.Frame != null)
                                    {
                                        IEditorView[] views = APEnvironment.Engine.Frame.GetEditorViews(FdtProjectHandle, guid);
                                        if (views != null && views.Length > 0)
                                        {
                                            SystemInstances.MessageService.Error(Strings.ErrorExportingOrCopyingDtmUIOpen + " (" + stub.Name + ")", "ErrorCopyingDtmWhileUiOpen");
                                            e.ObjectsToCopy.Clear();
                                        }
                                    }
                                }
                                DtmInstanceController.UnlockDtmInstance(guid, false, false, true, false, false);
                                DtmInstanceController.DisposeDtmProxyAndInstance(dtmProxy, guid);
                                if (e.ObjectsToCopy.Count == 0)
                                {
                                    break;
                                }
                            }
                            else
                            {
                                string strErrorMessage = string.Format(Strings.ErrorTooManyOpenDtms, Strings.CommandCheckDtmInstances_Name);
                                FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, "NodesCopyingNotAllowed", strErrorMessage);
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }
            }
        }


        #endregion
    }
}
