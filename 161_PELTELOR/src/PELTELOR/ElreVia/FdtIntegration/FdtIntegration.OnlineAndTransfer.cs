/*
 * Takes DTM-backed device objects online and offline, runs parameter uploads and downloads, reads
 * and writes process channel settings, and runs DTM functions. Most operations follow one pattern.
 * They lock the DTM instance in DtmInstanceController by object GUID, get a proxy from
 * GetDtmProxy, and call it inside a try block that logs failures through FdtHelper.LogFdtMessage.
 * Then they dispose the proxy and instance. Before going online or transferring,
 * CheckPlcAvailability probes the gateway of the top-level device, and CheckNodeID makes the bus
 * address in the DTM parameter XML match the device object's address. Object lookups mostly use
 * the shared _nFdtProjectHandle, and GoOffline maps running DTMs back to objects through
 * _dtmIdToObjectGuid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.FdtIntegration;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.FdtCommunicationManager;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Exceptions;
using OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility;
using Fdt;
using Fdt.Frame.Ui;
using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Fdt.Browsing;
using Jigfdt.Fdt100;
using ApplicationId = Fdt.ApplicationId;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public partial class FdtIntegration : IFdtIntegration7,
                                  IFdtIntegration6,
                                  IFdtIntegration5,
                                  IFdtIntegration4,
                                  IFdtIntegration3,
                                  IFdtIntegration2,
                                  IFdtIntegration,
                                  OEMFDTContainer.Runtime.Callbacks.IEnvironment,
                                  OEMFDTContainer.Runtime.Callbacks.IEnvironmentGui,
                                  OEMFDTContainer.Runtime.Callbacks.ILogEventListener,
                                  OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility.IDBAdapter,
                                  OEMFDTContainer.Runtime.Callbacks.IDBAdapter2,
                                  IDtmImportExport,
                                  IProgressUi,
                                  IDisposable
    {
        #region internal FetchAddressFromDtm (Node-ID)
        /// <summary>
        /// Fetches the node ID from the DTM (if a DTM is bus-related).
        /// </summary>
        /// <param name="objectGuid">ObjectGuid of the object to create the device description for.</param>
        /// <param name="nBusType">The FieldBusType-ID of the object</param>
        /// <returns>The node ID</returns>
        internal string CheckNodeID(Guid objectGuid, int nBusType)
        {
            // FDT fieldbus protocol id
            Guid fdtBusId = FdtHelper.GetFdtUUIDFromBusType(nBusType);
            // Guid.Empty means no FDT protocol is mapped for this bus type, so the object has no
            // node address and the caller gets an empty string.
            if(fdtBusId == Guid.Empty)
            {
                // the type of the bus is not supported -> do nothing
                return String.Empty;
            }
                    
            // get the parameter XML-document (from DTM or Buffer)
            XmlDocument paramDoc = GetDtmParameterXml(objectGuid);
                        
            // When no parameter document can be obtained, control falls through to the final
            // return of String.Empty.
            if(paramDoc != null)
            {
                // find the protocol ID and bus address for this object

                // get all FDT protocol ids (for the current Master Bus-Type)
                List<Guid> protocolIds = new List<Guid>();
                // The object counts as node-related only if the parameter XML lists the bus's FDT
                // protocol ID. For example, a DTM declaring two protocols passes if either one
                // equals fdtBusId.
                protocolIds = GetProtocolIDsFromParameterXml(paramDoc);
                       
                // check whether this is a node-related object
                if(protocolIds.Count > 0 && protocolIds.Contains(fdtBusId))
                {
                    // get the addressing factory for the current field bus type
                    IFdtCreateDevDescFactory3 factory;
                    // TryGetValue leaves factory null when no addressing factory is registered for
                    // the protocol, and the method then returns String.Empty.
                    FdtHelper.DevDescFactories.TryGetValue(fdtBusId, out factory);
                    if (factory != null)
                    {
                        // get address of plc-manager
                        string stBusAddress1 = factory.ParseBusAddressFromParameterXml(paramDoc);
                        //get address of ElreVia-Device
                        string stBusAddress2 = factory.GetCurrentBusAddressFromDeviceObject(_nFdtProjectHandle, objectGuid);                        

                        // The XML is rewritten only when both addresses are known and differ. For
                        // example, if the parameter XML holds "3" and the device object holds "5",
                        // the XML is regenerated with "5" and saved, and "5" is returned. If the
                        // device object has no address, nothing is rewritten and the empty string
                        // is returned.
                        if ( (stBusAddress2 != string.Empty) && (stBusAddress1 != string.Empty) && (stBusAddress2 != stBusAddress1))
                        {
                            // From here stBusAddress1 holds the complete new parameter XML text,
                            // not an address. A null or empty result leaves the stored XML
                            // unchanged.
                            stBusAddress1 = factory.GetXmlForSettingNewBusAddress(paramDoc, stBusAddress2);
                            if ((stBusAddress1 != null) && (stBusAddress1 != string.Empty))
                            {
                                // LoadXml replaces the content of paramDoc in place, so the same
                                // document instance, now carrying the new address, is persisted.
                                paramDoc.LoadXml(stBusAddress1);
                                //write Changes to .Zbf
                                SetDtmParameterXml(objectGuid, paramDoc);
                            }
                        }                       
                        // The device object's address is returned whether or not the parameter XML
                        // had to be rewritten.
                        return stBusAddress2;
                    }
                }
            }
                              
            return String.Empty;
        }
        #endregion
        #region private CheckProcessChannels
        /// <summary>
        /// Regenerates the device parameters from the DTM parameter XML and the DTM's channel
        /// parameter XMLs. It uses the same node-related test as CheckNodeID: the bus type must map
        /// to an FDT protocol the DTM declares, and a factory must be registered for it.
        /// </summary>
        private void CheckProcessChannels(Guid objectGuid, int nBusType)
        {
            // FDT fieldbus protocol id
            Guid fdtBusId = FdtHelper.GetFdtUUIDFromBusType(nBusType);
            if (fdtBusId == Guid.Empty)
            {
                // the type of the bus is not supported -> do nothing
                return;
            }

            // get the parameter xml-document (from DTM or Buffer)
            XmlDocument paramDoc = GetDtmParameterXml(objectGuid);
            
            // find the protocol ID and bus address for this object
            // get all FDT protocol ids (for the current Master Bus-Type)
            List<Guid> protocolIds = new List<Guid>();
            // A matching protocol ID in this list is what makes the object node-related. Otherwise
            // the method does nothing.
            protocolIds = GetProtocolIDsFromParameterXml(paramDoc);

            // check whether this is a node-related object
            if (protocolIds.Count > 0 && protocolIds.Contains(fdtBusId))
            {
                // get the addressing factory for the current field bus type
                IFdtCreateDevDescFactory3 factory;
                // A missing factory leaves factory null, and no device parameters are created.
                FdtHelper.DevDescFactories.TryGetValue(fdtBusId, out factory);
                if (factory != null)
                {                   
                    // create device parameters with process channel xmls containing access mode
                    List<XmlDocument> processChannelDocs = GetProcessChannelXmls(fdtBusId.ToString(), _nFdtProjectHandle, objectGuid);                    
                    // The factory gets the parameter document and one document per channel that
                    // returned parameters. GetProcessChannelXmls opens and disposes its own proxy
                    // for the same object.
                    factory.CreateDeviceParameters(paramDoc, _nFdtProjectHandle, objectGuid, processChannelDocs);
                }
            }            
        }
        #endregion
        #region internal DTMState getter-method
        /// <summary>
        /// The online check takes precedence: an online proxy reports CoffOnline whatever its
        /// DTMState says. Without a proxy, the result is default(DTMStateEnum), the enum's zero
        /// value.
        /// </summary>
        internal DTMStateEnum GetDtmState(int nProjectHandle, Guid objectGuid)
        {
            // The proxy is requested with the caller's project handle, unlike the object lookups
            // elsewhere that use _nFdtProjectHandle.
            IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);
            DTMStateEnum state = default(DTMStateEnum);
            
            if (proxy != null)
            {
                if (proxy.IsOnline)
                {
                    state = DTMStateEnum.CoffOnline;
                }
                else
                {
                    state = proxy.DTMState;
                }

                // The proxy and instance are released right after the state is read, so a state
                // query does not keep a DTM instance alive.
                DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);            
            }
            return state;
        }
        #endregion
        #region internal GoOnline, GoOffline
        /// <summary>
        /// check whether the corresponding PLC-object is available 
        /// </summary>
        /// <returns></returns>
        private bool CheckPlcAvailability(Guid objectGuid)
        {
            // pResult starts true, so the check passes when the object is not a device object, its
            // device carries a dtmProgID, it disallows direct communication, or it has no
            // IOnlineDevice4. pResult is cleared only just before the gateway checks. An exception
            // after that point shows an error and returns false; an exception before it is
            // swallowed and the method returns true.
            bool pResult = true;
            
            try
            {                
                //get the device object of the moduleObject
                Guid devObjectGuid = FdtHelper.GetTopLevelDeviceObjectGuid(_nFdtProjectHandle, objectGuid);
                // The check runs on the top-level device, so a module below a PLC is judged by the
                // PLC's gateway configuration.
                IMetaObjectStub pStub = APEnvironment.ObjectMgr.GetMetaObjectStub(_nFdtProjectHandle, devObjectGuid);

                if ((pStub != null) && (typeof(IDeviceObject).IsAssignableFrom(pStub.ObjectType)))
                {
                    //get the configuration of the deviceObject
                    IDeviceObject pDevObject = APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle, devObjectGuid).Object as IDeviceObject;
                    if (pDevObject != null)
                    {
                        //check whether the dtmProgId attribute of deviceobject is empty (Device is not under FdtControl) && if no direct communication
                        if (pDevObject.Attributes["dtmProgID"] == null && pDevObject.AllowsDirectCommunication)
                        {
                            //check whether a gateway is connected and configured properly                        
                            IOnlineDevice4 pOnlineDevice4 = APEnvironment.OnlineMgr.GetOnlineDevice(devObjectGuid) as IOnlineDevice4;
                            // Only devices that expose IOnlineDevice4 get the gateway probe. Any
                            // other online device is treated as available.
                            if (pOnlineDevice4 != null)
                            {
                                // From here on a failure counts as an unavailable PLC, so the
                                // catch block below reports it.
                                pResult = false;

                                //check if Gateway is configured
                                if (pOnlineDevice4.GetGatewayInUse() == Guid.Empty || pOnlineDevice4.GetDeviceAddressInUse() == null)
                                {
                                    // Throwing here leads to the catch block below while pResult
                                    // is false, so the user sees the message and the method
                                    // returns false.
                                    throw new FdtException(Strings.ErrorGoingOnline + " " + Strings.GatewayNotConfiguredProperly);
                                }
                                
                                //check whether an online connection is possible with the gateway (path is valid)
                                object connToken = new object();
                                // A trial connection with a fresh token shows that the gateway
                                // path works. If SharedConnect throws, the result stays false.
                                pOnlineDevice4.SharedConnect(connToken);
                                
                                // The method disconnects only when a connection exists. Reaching
                                // the next assignment means SharedConnect did not throw, and that
                                // alone makes the result true even if IsConnected was false.
                                if (pOnlineDevice4.IsConnected)
                                {
                                    pOnlineDevice4.SharedDisconnect(connToken);
                                }
                                pResult = true;

                            }
                        }
                    }
                }
            }
            catch (Exception exception)
            {
                // Exceptions raised before the gateway probe began are ignored here, and the
                // method returns true.
                if (!pResult)
                {
                    APEnvironment.MessageService.Error(exception.Message, "ErrorNoPlcAvailable");
                }
            }
            
            return pResult;
        }

        /// <summary>
        /// Go Online an FDT-DTM-device
        /// </summary>
        internal void GoOnline(int nProjectHandle, Guid objectGuid)
        {          
            // The method returns silently when there is no frame project for the DTM ID, the PLC
            // check fails, the DTM node is missing from the topology, or the instance lock cannot
            // be taken.
            string stDtmId = GetDtmIDFromMetaObject(nProjectHandle, objectGuid);

            IFrameProject frameProject = FdtHelper.GetFrameProject(stDtmId);
            if (frameProject == null)
            {
                return;
            }

            //check whether the corresponding PLC-object is available
            if (!CheckPlcAvailability(objectGuid))
            {
                return;
            }
            
            //check whether the dtm instance is already in use
            if (frameProject.Topology.AllNodes[stDtmId] != null && 
                DtmInstanceController.LockDtmInstance(objectGuid, true, false, false, false, false))
            {
                // The lock taken in the condition above stays held after a successful GoOnline.
                // GoOffline releases it for each DTM it handles.
                IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);
                
                if (proxy != null)
                {
                    try
                    {
                        IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle, objectGuid).Object as IDeviceObject;
                        // The address is synchronised first so the DTM goes online with the device
                        // object's current bus address. A null device object throws here and goes
                        // to the catch path.
                        CheckNodeID(objectGuid, deviceObject.DeviceIdentification.Type);
                        // Operational mode is used here, while the parameter transfers below go
                        // online in parameterization mode.
                        proxy.GoOnline(ConnectMode.cmOperational);
                    }
                    catch // whole dtm crashed
                    {
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), Strings.ErrorGoingOnline);
                        // Only the failure path unlocks, so a DTM that threw does not stay locked.
                        DtmInstanceController.UnlockDtmInstance(objectGuid, true, false, false, false, false); //Should never be executed. This code only exists to avoid a DTM lockdown because DTM threw exceptions when going online!
                    }

                    // The proxy and instance are disposed on both the success and the failure
                    // path.
                    DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
                }
            }
        }

        /// <summary>
        /// Go Offline an FDT-DTM-device
        /// </summary>
        internal void GoOffline(int nProjectHandle, Guid objectGuid, bool bForce)
        {
            // When no frame project is found for the DTM ID, the method falls back to
            // _frameProjects keyed by object GUID. In that mode every running DTM of that project
            // is taken offline, and bForce is set so no prompt is shown.
            bool pOwnFrameProjectHandling = false;

            string stDtmId = GetDtmIDFromMetaObject(nProjectHandle, objectGuid);

            // get project
            IFrameProject frameProject = FdtHelper.GetFrameProject(stDtmId);
            if (frameProject == null)
            {
                try
                {
                    // If this lookup fails, the catch below ends the method without any effect.
                    frameProject = _frameProjects[objectGuid];
                    pOwnFrameProjectHandling = true;

                    // don't ask
                    bForce = true;
                }
                catch 
                {
                    return;
                }
            }

            if (frameProject == null)
            {
                return;
            }

            // check whether the dtm instance is already in use
            foreach (IDTMListItem dtm in frameProject.DTMs.GetRunningItems())
            {
                // The normal mode handles only the running DTM mapped to objectGuid. In fallback
                // mode the flag makes every running DTM match.
                if ((_dtmIdToObjectGuid[dtm.DTMID] == objectGuid) | pOwnFrameProjectHandling)
                {
                    // The proxy is fetched for the object mapped to this DTM, which in fallback
                    // mode may differ from objectGuid.
                    Guid pObjectGuid = _dtmIdToObjectGuid[dtm.DTMID];
                    IDTMProxy proxy = GetDtmProxy(nProjectHandle, pObjectGuid);
                
                    if (proxy != null)
                    {
                       try
                       {
                           // A DTM still starting has its pending operation cancelled instead of
                           // being sent offline. A DTM in CoffActive gets no call, and all other
                           // states get GoOffline with the caller's force flag.
                           if (proxy.DTMState == OEMFDTContainer.Runtime.DTMStateEnum.CoffStarting)
                           {
                               proxy.CancelOperation(); //DTM is busy and cannot go offline --> cancel operation and then go offline
                           }
                           else if (proxy.DTMState != OEMFDTContainer.Runtime.DTMStateEnum.CoffActive) //check whether DTM is online --> OnlineUI closes when DTM goes offline
                           {
                               proxy.GoOffline(bForce);
                           }
                           
                       }
                       catch (DTMOfflineRequestException)
                       {
                           // some errors (like open host bars) might cause a
                           // DTM not to be able to go offline immediately

                           bool pHostControl = false;
                           string pObjectName = string.Empty;
                           
                            // dtmDontForceOperations set to "TRUE" marks a device that must not be
                            // forced offline. The user then gets an information message naming the
                            // object instead of a prompt to force.
                            if (APEnvironment.ObjectMgr.ExistsObject(nProjectHandle, pObjectGuid))
                            {
                                IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(nProjectHandle, pObjectGuid).Object as IDeviceObject;
                                if (deviceObject != null)
                                {
                                    if (deviceObject.Attributes["dtmDontForceOperations"] == "TRUE")
                                    {
                                        pObjectName = deviceObject.MetaObject.Name;
                                        pHostControl = true;
                                    }
                                }
                            }

                            // When bForce is already true, a refusal is accepted and nothing more
                            // is tried. Without a frame there is no UI to ask, so the DTM is
                            // forced offline directly.
                            if (!bForce)
                            {
                                if (APEnvironment.Engine.Frame != null)
                                {
                                    if (pHostControl)
                                    {
                                        APEnvironment.MessageService.Information(String.Format(Strings.ErrorDtmDoesNotGoOffline, pObjectName),"Error_GoOfflineRefused");
                                    }
                                    else if (APEnvironment.MessageService.Prompt(Strings.ErrorGoingOffline, PromptChoice.YesNo, PromptResult.Yes, "ErrorGoingOffline") == PromptResult.Yes)
                                    {
                                        proxy.GoOffline(true);
                                    }
                                }
                                else
                                {
                                    proxy.GoOffline(true);
                                }
                            }
                        }
                       catch { }
                       
                       // Unlock and dispose run for every matched DTM, whatever the outcome above,
                       // and release the lock GoOnline kept. Any other exception from the offline
                       // calls is swallowed by the empty catch so this cleanup still runs.
                       DtmInstanceController.UnlockDtmInstance(_dtmIdToObjectGuid[dtm.DTMID], true, false, false, false, false);
                       DtmInstanceController.DisposeDtmProxyAndInstance(proxy, _dtmIdToObjectGuid[dtm.DTMID]);
                   }
                }
            }
        }
        #endregion
        #region internal Parameter-Upload, -Download, and -CancelTransfer
        /// <summary>
        /// Uploads the parameter
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        internal bool ParameterUpload(int nProjectHandle, Guid objectGuid, bool bModal)
        {
            // The method returns false when the PLC check fails, the lock cannot be taken, there
            // is no proxy, the DTM does not support upload, or the upload request throws a generic
            // error.
            bool success = false;

            //check whether the corresponding PLC-object is available
            if (!CheckPlcAvailability(objectGuid))
            {
                return false;
            }
            
            //check whether the dtm instance is already in use
            if (DtmInstanceController.LockDtmInstance(objectGuid, true, false, false, false, true))
            {
                IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);
                
                if (proxy != null)
                {
                    // Only DTMs that declare upload support are asked to upload. Others leave
                    // success false, unlike the download methods, which report true in that case.
                    if (proxy.SupportedOnlineTransfer == SupportedTransfer.stUploadAndDownload || 
                        proxy.SupportedOnlineTransfer == SupportedTransfer.stUploadOnly)                    
                    {
                        try
                        {
                            // The DTM goes online in parameterization mode only if it is not
                            // already online. The bus address is synchronised first, as in
                            // GoOnline.
                            if (!proxy.IsOnline)
                            {
                                IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle,objectGuid).Object as IDeviceObject;
                                CheckNodeID(objectGuid, deviceObject.DeviceIdentification.Type);
                                proxy.GoOnline(ConnectMode.cmParameterization);
                            }

                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Information, ToString(), GetDtmDeviceTreeName(objectGuid,true) + Strings.OpModeUploading);

                            if (bModal)
                            {
                                // In modal use the transfer manager is started before the request.
                                // Its second argument is false here and true in ParameterDownload.
                                // Failure paths call Finish so the manager does not stay open.
                                DtmParameterTransferMgr.Start(objectGuid, false);
                            }
                        
                            // true means the upload request was accepted, not that the transfer
                            // has finished. Only ParameterDownloadSyncronously waits for
                            // completion.
                            proxy.UploadParameters();
                            success = true;
                        }
                        catch (DTMFunctionNotSupportedException)
                        {
                            DtmParameterTransferMgr.Finish();
                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), GetDtmDeviceTreeName(objectGuid, true) + Strings.ErrorFunctionNotSupported);
                        }
                        catch (DTMUploadParameterException) 
                        {
                            // A DTMUploadParameterException still counts as success, and the
                            // transfer manager is not finished on this path.
                            success = true;
                        }
                        catch 
                        { 
                            DtmParameterTransferMgr.Finish();
                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), GetDtmDeviceTreeName(objectGuid,true) + Strings.ErrorParameterUpload); 
                        }
                    }
                    DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
                }
            }
         
            return success;
        }

        /// <summary>
        /// Downloads the parameter (synchronously)
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        internal bool ParameterDownloadSyncronously(int nProjectHandle, Guid objectGuid)
        {
            // Unlike ParameterDownload, this variant skips the PLC check, does not go online
            // explicitly, waits for the transfer to end, and unlocks the instance itself.
            bool success = false;

            //check whether the dtm instance is already in use
            if (DtmInstanceController.LockDtmInstance(objectGuid, true, false, false, true, true))
            {
                IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);
                
                if (proxy != null)
                {
                    if (proxy.SupportedOnlineTransfer == SupportedTransfer.stDownloadAndUpload || 
                        proxy.SupportedOnlineTransfer == SupportedTransfer.stDownloadOnly)
                    {
                        try
                        {
                            IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle, objectGuid).Object as IDeviceObject;
                            CheckNodeID(objectGuid, deviceObject.DeviceIdentification.Type);

                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Information, ToString(), GetDtmDeviceTreeName(objectGuid,true) + Strings.OpModeDownloading);

                            // The field is reset before the download starts so an earlier result
                            // cannot leak into this one. It is read only after the proxy stops
                            // being busy.
                            _bDownloadSuccess = false;
                            proxy.DownloadParameters();
                            // The loop blocks the caller until the DTM is idle.
                            // Application.DoEvents keeps the window message queue running
                            // meanwhile, so the UI thread stays responsive during the wait.
                            while (proxy.IsBusy)
                            {
                                Application.DoEvents();
                            }
                            // After the download the DTM is taken offline without forcing.
                            proxy.GoOffline(false);
                            // The result is whatever _bDownloadSuccess holds once the DTM is idle,
                            // not merely whether the request was accepted.
                            success = _bDownloadSuccess;
                        }
                        catch (DTMFunctionNotSupportedException)
                        {
                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), GetDtmDeviceTreeName(objectGuid, true) + Strings.ErrorFunctionNotSupported);
                        }
                        catch (Exception e)
                        {
                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), GetDtmDeviceTreeName(objectGuid,true) + Strings.ErrorParameterDownload + ": " + e.Message);
                        }
                    }
                    else
                    {
                        // A DTM that does not support download has nothing to transfer, so this is
                        // reported as success.
                        success = true;
                    }

                    // The unlock uses the same flags as the lock above, so the instance is
                    // released on every path that took the lock and found a proxy.
                    DtmInstanceController.UnlockDtmInstance(objectGuid, true, false, false, true, true);
                    DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
                }
            }
            return success;
        }


        /// <summary>
        /// Downloads the parameter
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        internal bool ParameterDownload(int nProjectHandle, Guid objectGuid, bool bModal)
        {
            // This method mirrors ParameterUpload for the download direction, but a DTM without
            // download support yields true instead of false.
            bool success = false;

            //check whether the corresponding PLC-object is available
            if (!CheckPlcAvailability(objectGuid))
            {
                return false;
            }

            //check whether the dtm instance is already in use
            if(DtmInstanceController.LockDtmInstance(objectGuid, true, false, false, false, true))
            {
                IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);
                
                if(proxy != null)
                {
                    if(proxy.SupportedOnlineTransfer == SupportedTransfer.stDownloadAndUpload || 
                       proxy.SupportedOnlineTransfer == SupportedTransfer.stDownloadOnly)
                    {
                        try
                        {
                            if (!proxy.IsOnline)
                            {
                                IDeviceObject deviceObject = APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle, objectGuid).Object as IDeviceObject;
                                CheckNodeID(objectGuid, deviceObject.DeviceIdentification.Type);
                                proxy.GoOnline(ConnectMode.cmParameterization);
                            }

                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Information, ToString(), GetDtmDeviceTreeName(objectGuid,true) + Strings.OpModeDownloading);

                            if (bModal)
                            {
                                // true marks the download direction for the transfer manager,
                                // where ParameterUpload passes false.
                                DtmParameterTransferMgr.Start(objectGuid, true);
                            }

                            proxy.DownloadParameters();
                            // true means the DownloadParameters request returned without throwing.
                            // The result of the transfer itself is not awaited here.
                            success = true;
                        }
                        catch (DTMFunctionNotSupportedException)
                        {
                            DtmParameterTransferMgr.Finish();
                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), GetDtmDeviceTreeName(objectGuid, true) + Strings.ErrorFunctionNotSupported);
                        }
                        catch (DTMUploadParameterException)
                        {
                            // A DTMUploadParameterException raised during a download is also
                            // treated as success.
                            success = true;
                        }
                        catch
                        {
                            DtmParameterTransferMgr.Finish();
                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), GetDtmDeviceTreeName(objectGuid,true) + Strings.ErrorParameterDownload);
                        }
                    }
                    else
                    {
                        // A DTM without download support is reported as success, the same as in
                        // the synchronous variant.
                        success = true;
                    }

                    DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
                }
            }
            return success;
        }


        /// <summary>
        /// This wrapper discards the result of ParameterCancelTransferChecked.
        /// </summary>
        internal void ParameterCancelTransfer(int nProjectHandle, Guid objectGuid)
        {            
            ParameterCancelTransferChecked(nProjectHandle, objectGuid);
        }

        /// <summary>
        /// The result is false only when CancelOperation returns false or throws. If the lock
        /// cannot be taken or there is no proxy, nothing is cancelled and true is returned.
        /// </summary>
        internal bool ParameterCancelTransferChecked(int nProjectHandle, Guid objectGuid)
        {
            bool ret = true;

            //check whether the dtm instance is already in use
            if (DtmInstanceController.LockDtmInstance(objectGuid, false, false, false, false, true))
            {
                IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);

                if (proxy != null)
                {
                    try
                    {
                        if (!proxy.CancelOperation())
                        { 
                            ret = false;
                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), Strings.ErrorCancelingParameterTransfer);
                        }
                    }
                    catch (DTMFunctionNotSupportedException)
                    {
                        ret = false;
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), Strings.ErrorFunctionNotSupported);
                    }
                    catch 
                    { 
                        ret = false;
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(),Strings.ErrorExecutingDtmFunction); 
                    }

                    DtmInstanceController.UnlockDtmInstance(objectGuid, false, false, false, false, true);
                    DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
                }
            }
            return ret;
        }
        #endregion
        #region internal Process channel stuff
        /// <summary>
        /// Only FDT 1.2x proxies yield channel documents; any other proxy type gives an empty list.
        /// Channels that return null parameters are skipped. On any exception the failure is logged
        /// and the documents collected so far are returned.
        /// </summary>
        internal List<XmlDocument> GetProcessChannelXmls(string stProtocolID, int nProjectHandle, Guid objectGuid)
        {
            List<XmlDocument> processChannelDocs = new List<XmlDocument>();

            IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);

            if (proxy != null)
            {
                try
                {
                    if (proxy is IFDT12xDTMProxy)
                    {
                        // The channels are read through the DTM's IDtmChannel interface, not
                        // through the proxy's ProcessChannels list used by
                        // SetProcessChannelAccessModes.
                        IFdtChannelCollection channels = ((IDtmChannel)((IFDT12xDTMProxy)proxy).FDTDTM).GetChannels();
                        if (channels.Count > 0)
                        {
                            IEnumerator iter = channels.GetEnumerator();

                            if (iter != null)
                            {
                                while (iter.MoveNext())
                                {
                                    // Each channel is asked for its parameters in the "FDT" format
                                    // for the given protocol ID. Text that is not well-formed
                                    // makes LoadXml throw, which ends the loop through the catch.
                                    string pcXml = ((IFdtChannel)iter.Current).GetChannelParameters("FDT", stProtocolID);

                                    if (pcXml != null)
                                    {
                                        //create XmlDocument
                                        XmlDocument doc = new XmlDocument();
                                        doc.LoadXml(pcXml);
                                        //add it to the list
                                        processChannelDocs.Add(doc);
                                    }
                                }
                            }
                        }
                    }
                }
                catch 
                {
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), GetDtmDeviceTreeName(objectGuid, true) + Strings.ErrorGettingProcessChannels);
                }
                finally
                {
                    // The finally block disposes the proxy and instance even when reading a
                    // channel throws.
                    DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
                }
            }

            return processChannelDocs;
        }

        /// <summary>
        /// Each process channel's protectedByChannelAssignment attribute becomes "1" if its ID is
        /// in stChannelIDs and "0" otherwise, and the channel parameters are written back. For
        /// example, with list {"A"} and channels A and B, A gets "1" and B gets "0". Matched IDs
        /// are removed from the caller's list, so afterwards it holds only the IDs that matched no
        /// channel with that attribute.
        /// </summary>
        internal bool SetProcessChannelAccessModes(string stProtocolID, List<string> stChannelIDs, int nProjectHandle, Guid objectGuid)
        {
            bool bSuccess = true;

            IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);

            if (proxy != null)
            {
                try
                {
                    // Proxies that are not FDT 1.2x or report no process channels are left
                    // untouched, and the method returns true.
                    if (proxy is IFDT12xDTMProxy && ((IFDT12xDTMProxy)proxy).HasProcessChannels)
                    {
                        IProcessChannelProxyList channels = ((IFDT12xDTMProxy)proxy).ProcessChannels;
                        if (channels != null)
                        {
                            foreach (IProcessChannelProxy pc in channels)
                            {
                                XmlDocument doc = new XmlDocument();
                                doc.LoadXml(pc.GetFDTXmlParameters(stProtocolID));
                                XmlNodeList pcNodes = doc.GetElementsByTagName("FDTChannel");
                                if (pcNodes != null && pcNodes.Count > 0)
                                {
                                    // Only the first FDTChannel element of each channel document
                                    // is examined.
                                    IEnumerator pcNodeEnum = pcNodes[0].Attributes.GetEnumerator();
                                    while (pcNodeEnum.MoveNext())
                                    {
                                        if (((XmlAttribute)pcNodeEnum.Current).Name == "protectedByChannelAssignment")
                                        {
                                            // Removing the matched ID mutates the caller's list,
                                            // so a second channel with the same ID would get "0".
                                            if (stChannelIDs.Contains(pc.ChannelID))
                                            {
                                                ((XmlAttribute)pcNodeEnum.Current).Value = "1";
                                                stChannelIDs.Remove(pc.ChannelID);
                                            }
                                            else
                                            {
                                                ((XmlAttribute)pcNodeEnum.Current).Value = "0";
                                            }
                                            // A channel is written back only when the attribute
                                            // exists. The break ends the attribute scan, since the
                                            // attribute collection must not keep being enumerated
                                            // after a change.
                                            pc.SetFDTXMLParameters(stProtocolID, doc.OuterXml);
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // A failure stops the remaining channels from being processed. Channels
                    // already written keep their new values, and the method returns false.
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), GetDtmDeviceTreeName(objectGuid, true) + Strings.ErrorSettingProcessChannelsToReadOnly);
                    bSuccess = false;
                }

                DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
            }
            return bSuccess;
        }
        #endregion
        #region protected ExecuteDtmFunction

        /// <summary>
        /// The old application ID is converted to the new one, and the first executable function
        /// with that ID is run through the public overload. The method throws if the object has no
        /// DTM ID or the lock fails. If no function matches, it unlocks and returns without error.
        /// </summary>
        private void ExecuteDtmFunction(int nProjectHandle, Guid objectGuid, OEMFDTContainer.Runtime.Xml.DTMFunctionBaseElement.ApplicationIDEnum appID)
        {
            ApplicationId pAppId = FdtHelper.ConvertOldApptoNewAppId(appID);
            
            // Check whether there is an instance associated with objectGuid 
            if (GetDtmIDFromMetaObject(nProjectHandle, objectGuid) != string.Empty &&
                DtmInstanceController.LockDtmInstance(objectGuid, false, false, false, true, true))
            {
                int pDefaultIndex;
                // The default index output is not needed here, because the function is chosen by
                // application ID.
                List<FunctionItem> pFunctionList = GetDtmFunctionItems(nProjectHandle, objectGuid, out pDefaultIndex);
                if (pFunctionList != null && pFunctionList.Count > 0)
                {
                    foreach (FunctionItem function in pFunctionList)
                    {
                        if (function is ExecutableFunction)
                        {
                            if (((ExecutableFunction)function).ApplicationId == pAppId)
                            {
                                // Whether the function is a UiFunction decides if the overload
                                // handles it as a GUI function.
                                ExecuteDtmFunction((ExecutableFunction)function, function is UiFunction, nProjectHandle, objectGuid);
                                break;
                            }
                        }
                    }
                }
                // The unlock runs whether or not a matching function was found.
                DtmInstanceController.UnlockDtmInstance(objectGuid, false, false, false, true, true);
                return;
            }

            // The same exception covers both a missing DTM ID and a failed lock.
            throw new Exception(Strings.ErrorFunctionNotSupported);
        }
        
        /// <summary>
        /// This method is called to execute an FdtDTM function. The call is
        /// selectively forwarded to the specialized implementations.
        /// </summary>
        /// <param name="function">Function which can be executed given the present object context.</param>
        /// <param name="bHasGUI">Flag that specifies whether the function stored in this
        /// object has a GUI.</param>
        /// <param name="nProjectHandle">Project handle of the project which is supposed to be affected.</param>
        /// <param name="objectGuid">Object guid of the project (or a submodule thereof) which is supposed to be affected.</param>
        internal void ExecuteDtmFunction(
            ExecutableFunction function, bool bHasGUI,
            int nProjectHandle, Guid objectGuid)
        {
            // GUI functions need a frame. Without one, they fall through to the else branch and
            // are executed directly through the proxy like non-GUI functions.
            if (bHasGUI && APEnvironment.Engine.Frame != null)
            {
                // find open editor view
                IEditorView[] editorViews = APEnvironment.Engine.Frame.GetEditorViews(nProjectHandle, objectGuid);
                
                // If editor views are already open, the function is handed to each of them through
                // AddingNewDtmFunction instead of opening a new view, and the first view is
                // brought to the front.
                if (editorViews != null && editorViews.Length > 0)
                {
                    // check if DTM is already open and wants to update its GUI to the new function

                    //restrict the number of instances
                    
                    if (FdtOptionHelper.RestrictDtmInstanceCount && !DtmInstanceController.CheckMinimumFreeMemory())
                    {
                        // When memory is low, only a function already listed in DtmFunctionStorage
                        // for this DTM may be shown again. If the DTM ID is empty, this check is
                        // skipped and the function is added.
                        string stDtmId = GetDtmIDFromMetaObject(_nFdtProjectHandle, objectGuid);
                        bool pAlreadyOpen = false;
                        if (stDtmId != string.Empty)
                        {                            
                            List<UiFunction> functions = DtmFunctionStorage.GetFunctionList(stDtmId);
                            
                            if (functions != null && functions.Count > 0)
                            {                            
                                foreach (UiFunction fi in functions)
                                {
                                    if (fi.FunctionId == function.FunctionId)
                                    {
                                        pAlreadyOpen = true;
                                        break;
                                    }
                                }
                            }
                            // A new function under low memory is refused with both a log entry
                            // and, with a frame present, a warning to the user.
                            if (!pAlreadyOpen)
                            {
                                // The message is formatted with the name of the instance-check
                                // command so the warning can point the user to it.
                                string st = String.Format(Strings.ErrorExecutingDtmFunction_NotEnoughMemory, Strings.CommandCheckDtmInstances_Name);
                                FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), st);
                                if (APEnvironment.Engine.Frame != null)
                                    APEnvironment.MessageService.Warning(st, "ErrorExecutingDtmFunction_NotEnoughMemory");                                
                                return;
                            }
                        }
                    }

                    // The event fires once for each open view of the object, each carrying its own
                    // editor.
                    foreach (IEditorView editorView in editorViews)
                    {
                        AddingNewDtmFunction(this, new DtmFunctionEventArgs(function.FunctionId, FdtHelper.GetNameForFdtFunction(function), editorView.Editor));
                    }                    

                    // Bringing the first view to the front makes the newly added function visible.
                    APEnvironment.Engine.Frame.EditorViewInFront = editorViews[0];

                    return;
                }

                // restrict the number of instances
                if (FdtOptionHelper.RestrictDtmInstanceCount && !DtmInstanceController.CheckMinimumFreeMemory())
                {
                        string message = String.Format(Strings.ErrorExecutingDtmFunction_NotEnoughMemory, Strings.CommandCheckDtmInstances_Name);
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), message);
                        if (APEnvironment.Engine.Frame != null)
                            APEnvironment.MessageService.Warning(message, "ErrorExecutingDtmFunction_NotEnoughMemory");
                        return;
                }


                // create new view
                IMetaObjectStub metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
                if (metaObjectStub != null)
                {
                    Type type = metaObjectStub.ObjectType;
                    // The default editor view factory is chosen from the object's type and its
                    // embedded object types.
                    Guid editorViewGuid = APEnvironment.Engine.Frame.ViewFactoryManager.GetDefaultEditorViewFactory(type, metaObjectStub.EmbeddedObjectTypes);
                    IEditorView view = APEnvironment.Engine.Frame.OpenEditorView(metaObjectStub, editorViewGuid, null);

                    // The newly opened view's editor gets the function through the same event used
                    // for existing views.
                    AddingNewDtmFunction(this, new DtmFunctionEventArgs(function.FunctionId, FdtHelper.GetNameForFdtFunction(function), view.Editor));
                }
                else
                {
                    // A missing meta object stub is only logged; no view is opened.
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), Strings.ErrorExecutingDtmFunction);
                }
            }
            else
            {
                // restrict the number of instances
                if (FdtOptionHelper.RestrictDtmInstanceCount && !DtmInstanceController.CheckMinimumFreeMemory())
                {
                    string message = String.Format(Strings.ErrorExecutingDtmFunction_NotEnoughMemory, Strings.CommandCheckDtmInstances_Name);
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), message);
                    return;
                }

                // The function runs only if the instance can be locked. The proxy is disposed
                // afterwards, but this branch has no unlock call.
                if (DtmInstanceController.LockDtmInstance(objectGuid, false, false, false, false, true))
                {
                    IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);
                
                    if (proxy != null)
                    {
                        try
                        {
                            // The proxy executes non-GUI functions directly. Any exception is
                            // logged as a generic execution error.
                            proxy.ExecuteFunction(function);
                        }
                        catch
                        {
                            FdtHelper.LogFdtMessage(LogEventTypeEnum.Warning, ToString(), Strings.ErrorExecutingDtmFunction);
                        }

                        DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
                    }
                }
            }
        }        
        #endregion
    }
}
