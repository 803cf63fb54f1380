/*
 * Opens a DTM proxy for a device object, uses it for one job and releases it again. The jobs are
 * running reports and documentation, downloading parameters across a device subtree, reading and
 * writing parameter XML, listing reports and functions, choosing a communication channel and
 * setting a bus address. GetDtmProxy looks up the DTM ID stored for the object and passes it to
 * GetDtmProxyWithDtmID, which opens the DTM in its frame project. The helpers here hand each proxy
 * they open to DtmInstanceController.DisposeDtmProxyAndInstance once finished. The
 * _bSuppressDialogs flag is shared state: DownloadAllChildren sets it for a batch, and ShowDialog
 * and SetStandardDtmBusAddress check it before showing any message. The remaining members expose
 * option flags copied by LoadFdtOptions and implement the environment callbacks a DTM uses for
 * window captions, dialogs and message boxes.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using Jigfdt.Fdt100;
using System.Xml;
using PELTELOR.ElreVia.UserManagement;
using PELTELOR.ElreVia.FdtIntegration.Properties;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Application.DataSources;
using PELTELOR.ElreVia.Core.Attributes;
using OEMFDTContainer.Runtime;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Callbacks.DTMDialog;
using OEMFDTContainer.Runtime.DbAdapterConverter.BackwardCompatibility;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.Signals;
using Fdt.Dtm.Functions;
using PELTELOR.ElreVia.FdtCommunicationManager;
using Fdt.Dtm.Reporting;
using PELTELOR.ElreVia.FdtOemFrameManager;
using PELTELOR.ElreVia.Core.Portability;
using OEMFDTContainer;
using PELTELOR.ElreVia.Core.RegisterObject;
using PELTELOR.ElreVia.ProjectArchive;
using MessageFilter = PELTELOR.ElreVia.Utilities.MessageFilter;
using PELTELOR.ElreVia.Utilities;
using Fdt.Frame.Ui;

namespace PELTELOR.ElreVia.FdtIntegration
{
    public partial class FdtIntegration : IFdtIntegration, IFdtIntegration2, IFdtIntegration3, IFdtIntegration4, IFdtIntegration5, IFdtIntegration6, IFdtIntegration7,
                                  IEnvironment, IEnvironmentGui, ILogEventListener, IDBAdapter, IDBAdapter2, IDtmImportExport, IProgressUi, IDisposable
    {
        #region internal Functions

        /// <summary>
        /// Locks the DTM instance first, and does nothing if the lock is refused. Only FDT 1.2.x
        /// proxies produce a report. An ExecutableReport is fetched by its report ID; any other
        /// report item is rendered with the documentation style sheet from the FDT directory, and
        /// nFunctionID selects the function. The resulting file is then opened. Errors are shown to
        /// the user and logged, and the proxy is released afterwards in both cases.
        /// </summary>
        internal void ExecuteDtmReport(Fdt.Dtm.Reporting.ReportItem report, int nProjectHandle, Guid objectGuid, int nFunctionID)
        {
            if (DtmInstanceController.LockDtmInstance(objectGuid, false, false, false, false, true))
            {
                IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);
                if (proxy != null)
                {
                    try
                    {
                        string stRetFileName = string.Empty;
                        string stTempDir = FdtHelper.GetTempDirectory();
                        // The temp directory is handed to GetReport as a Uri rather than as a
                        // plain path string.
                        System.Uri uriDir = new System.Uri(stTempDir);
                        if (proxy is IFDT12xDTMProxy)
                        {
                            if (report is ExecutableReport)
                            {
                                var al = ((IFDT12xDTMProxy)proxy).AvailableReports;
                                stRetFileName = ((IFDT12xDTMProxy)proxy).GetReport(((ExecutableReport)report).ReportId, uriDir);

                            }
                            else
                            {
                                string stXslHandler = FdtSystemInstance.FdtDirectory + "\\FDT XML Schemas\\DTMDocumentationStyle.xsl";
                                // The variable first holds the style sheet path and is then
                                // overwritten with the file's text, so GetReport receives the XSL
                                // content and not a path.
                                stXslHandler = AuthFile.ReadAllText(stXslHandler, System.Text.Encoding.UTF8);
                                stRetFileName = ((IFDT12xDTMProxy)proxy).GetReport(nFunctionID, uriDir, stXslHandler);
                            }
                            // The returned name is used as is when that file exists. Otherwise it
                            // is taken as relative to the temp directory, so a bare "report.html"
                            // becomes stTempDir + "\report.html".
                            if (!AuthFile.Exists(stRetFileName))
                            {
                                stRetFileName = stTempDir + @"\" + stRetFileName;
                            }
                            // Process.Start with only a file name opens the file with the program
                            // registered for its type.
                            Process.Start(stRetFileName);
                        }
                    }
                    catch (Exception exc)
                    {
                        APEnvironment.MessageService.Error(exc.Message, "Print_Dtm_Failed");
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.LOG_ERROR, this.ToString(), Strings.ErrorExecutingDtmFunction + " " + exc.Message);
                    }
                    // This sits after the catch, so the instance is released whether the report
                    // succeeded or threw.
                    DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
                }
            }
        }

        /// <summary>
        /// Opens the document linked to a DTM document function with its associated program. A null
        /// function, document or URI, or an empty local path, is only logged, with "NULL" in place
        /// of the path. A failure to start the process is both shown to the user and logged with
        /// the path.
        /// </summary>
        internal void ExecuteDtmDocumentation(DocumentFunction function)
        {
            if (function != null && function.Document != null && function.Document.PathOrUrl != null && !String.IsNullOrEmpty(function.Document.PathOrUrl.LocalPath))
            {
                try
                {
                    Process newProcess = new Process();
                    newProcess.StartInfo.FileName = function.Document.PathOrUrl.LocalPath;
                    newProcess.Start();
                }
                catch
                {
                    string sErrMsg = String.Format(Strings.ErrorExecutingDocumentation, function.Document.PathOrUrl.LocalPath);
                    APEnvironment.MessageService.Error(sErrMsg, "Failed_Executing_DtmDocumentation");
                    FdtHelper.LogFdtMessage( LogEventTypeEnum.LOG_ERROR, this.ToString(), sErrMsg );
                }
            }
            else
            {
                string sErrMsg = String.Format(Strings.ErrorExecutingDocumentation, "NULL");
                FdtHelper.LogFdtMessage(LogEventTypeEnum.LOG_ERROR, this.ToString(), sErrMsg);
            }
        }

        // the user may abort any time from this function.
        private bool DownloadAllChildren(int nProjectHandle, ITopologyNode node)
        {
            // Walks the subtree below node breadth-first, one level per pass of the outer loop. It
            // downloads parameters for each node whose NodeID maps to a device object through
            // _dtmIdToObjectGuid; unmapped nodes only advance the progress bar. Returns false if
            // any download fails or an exception occurs. Example: a root with children A and B,
            // where A has child C, processes A and B in the first pass and C in the second.
            bool bSuccess = true;
            Guid childGuid = Guid.Empty;
            // The progress operation is made abortable, and the finally block calls Finish so the
            // operation ends even when an exception escapes the loop.
            IProgressCallback progress = APEnvironment.Engine.StartLengthyOperation();
            progress.Abortable = true;

            try
            {
                // A null node or one without children downloads nothing and returns true.
                if (node != null && node.ChildNodes != null && node.ChildNodes.Count() > 0)
                {
                    // suppress DTM dialogs
                    _bSuppressDialogs = true;

                    List<ITopologyNode> currentNodes = new List<ITopologyNode>(node.ChildNodes.Count());
                    // add first child nodes from root
                    foreach (ITopologyNode childNode in node.ChildNodes)
                    {
                        currentNodes.Add(childNode);
                    }

                    bool bIter = true;
                    while (bIter)
                    {
                        // Snapshot of the current level. currentNodes is cleared to collect the
                        // next level, and bIter becomes true again only if some node in this level
                        // has children.
                        List<ITopologyNode> tmpNodes = new List<ITopologyNode>(currentNodes);
                        currentNodes.Clear();
                        bIter = false;
                        
                        // Each level starts a new progress task sized to the number of nodes in
                        // that level.
                        progress.NextTask(Strings.DownloadingParameters, tmpNodes.Count, Strings.UnitDevices);
                        foreach (ITopologyNode tn in tmpNodes)
                        {
                            if (_dtmIdToObjectGuid.TryGetValue(tn.NodeID, out childGuid))
                            {
                                progress.TaskProgress(GetDtmDeviceTreeName(childGuid, false));
                                // A failed download marks the overall result false, but the walk
                                // continues with the remaining nodes.
                                if (!ParameterDownloadSyncronously(nProjectHandle, childGuid))
                                    bSuccess = false;
                            }
                            else
                            {
                                progress.TaskProgress(string.Empty);
                            }
                            // add child nodes
                            foreach (ITopologyNode childNode in tn.ChildNodes)
                            {
                                bIter = true;
                                currentNodes.Add(childNode);
                            }
                            // Checked after each node, so the current node finishes before an
                            // abort takes effect. Clearing bIter also ends the outer loop, so no
                            // deeper level is visited.
                            if (progress.Aborting) // user clicked cancel
                            {
                                bIter = false;
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                FdtHelper.LogFdtMessage( LogEventTypeEnum.LOG_ERROR, this.ToString(), Strings.ErrorParameterDownload + " " + exc.Message );
                bSuccess = false;
            }
            finally
            {
                if (progress != null)
                    progress.Finish();
            }

            // reset suppress DTM dialogs
            _bSuppressDialogs = false;
            return bSuccess;
        }

        /// <summary>
        /// Returns the DTM's full parameter set as an XmlDocument. It returns null when the GUID is
        /// empty, no 1.2.x proxy opens, the DTM lacks IDtmParameter, GetParameters returns null, or
        /// reading or parsing throws; a throw is logged. The proxy is released in every case where
        /// one was opened.
        /// </summary>
        internal XmlDocument GetDtmParameterXml(Guid objectGuid)
        {
            XmlDocument DtmParameterXml = null;

            if (objectGuid != Guid.Empty)
            {
                IFDT12xDTMProxy Proxy = GetDtmProxy(_nFdtProjectHandle, objectGuid) as IFDT12xDTMProxy;
                if (Proxy != null)
                {
                    // The parameter interface is reached through the underlying DTM object behind
                    // the proxy.
                    IDtmParameter dtm = Proxy.FDTDTM as IDtmParameter;
                    if (dtm != null)
                    {
                        try
                        {
                            // Getting all Parameter in a XML
                            string ParameterXml = dtm.GetParameters(FdtConstants.FDT_XPATH);

                            if (ParameterXml != null)
                            {
                                DtmParameterXml = new System.Xml.XmlDocument();
                                DtmParameterXml.LoadXml(ParameterXml);
                            }
                        }
                        catch (Exception exc)
                        {
                            LogEvent(LogEventTypeEnum.LOG_ERROR, this.ToString(), Strings.ErrorLoadingParameter + " " + exc.Message);
                        }
                    }
                    DtmInstanceController.DisposeDtmProxyAndInstance(Proxy, objectGuid);
                }
            }
            return DtmParameterXml;
        }

        /// <summary>
        /// Writes a parameter document back through SetParameters with the same XPath
        /// GetDtmParameterXml reads with, so a document read there can be edited and passed here.
        /// Returns true only when SetParameters reports success. A false result, an exception, a
        /// missing interface or a failed proxy open all log an error and return false. A null
        /// document throws on OuterXml, which is caught and ends the same way.
        /// </summary>
        internal bool SetDtmParameterXml(Guid objectGuid, XmlDocument DtmParameterXml)
        {
            IFDT12xDTMProxy Proxy = GetDtmProxy(_nFdtProjectHandle, objectGuid) as IFDT12xDTMProxy;

            if (Proxy != null)
            {
                IDtmParameter dtm = Proxy.FDTDTM as IDtmParameter;
                if (dtm != null)
                {
                    try
                    {
                        if (dtm.SetParameters(FdtConstants.FDT_XPATH, DtmParameterXml.OuterXml))
                        {
                            // Released here before the early return, because the common release
                            // further down is skipped on success.
                            DtmInstanceController.DisposeDtmProxyAndInstance(Proxy, objectGuid);
                            return true; // everything is okay we can return 
                        }
                    }
                    catch
                    {                        
                    }
                }
                DtmInstanceController.DisposeDtmProxyAndInstance(Proxy, objectGuid);
            }
            LogEvent(LogEventTypeEnum.LOG_ERROR, ToString(), Strings.ErrorSavingParameter);
            return false;
        }

        /// <summary>
        /// Lists the reports a DTM offers. An empty list comes back when no proxy opens, the report
        /// collection is missing, or reading it throws.
        /// </summary>
        internal List<ReportItem> GetDtmReportItems(int nProjectHandle, Guid objectGuid)
        {
            List<ReportItem> ri = new List<ReportItem>();
            IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);
            if (proxy != null)
            {               
                try
                {
                    if(proxy.AvailableReports != null && proxy.AvailableReports.AvailableReports != null)
                    {
                        ri = proxy.AvailableReports.AvailableReports;                        
                    }
                }
                catch
                {
                }
                DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
            }
            return ri;
        }

        /// <summary>
        /// Lists the DTM's functions and reports the default function ID through the out parameter.
        /// The ID stays -1 when no proxy opens or the function list is missing. The list is
        /// assigned before the ID is parsed, so a DefaultFunctionId that Int32.Parse rejects still
        /// returns the DTM's list, with nDefaultFunctionId left at -1.
        /// </summary>
        internal List<FunctionItem> GetDtmFunctionItems(int nProjectHandle, Guid objectGuid, out int nDefaultFunctionId)
        {
            nDefaultFunctionId = -1; 
            List<FunctionItem> fi = new List<FunctionItem>();
            IDTMProxy proxy = GetDtmProxy(nProjectHandle, objectGuid);
            if (proxy != null)
            {
                try
                {
                    if (proxy.DTMFunctions != null && proxy.DTMFunctions.FunctionItems != null)
                    {
                        fi = proxy.DTMFunctions.FunctionItems;
                        nDefaultFunctionId = Int32.Parse(proxy.DefaultFunctionId);
                    }
                }
                catch
                {
                }
                DtmInstanceController.DisposeDtmProxyAndInstance(proxy, objectGuid);
            }
            return fi;
        }

        /// <summary>
        /// Opens the DTM named by stDtmID in its frame project and registers the proxy with the OEM
        /// frame manager when one exists. Returns null for an empty GUID or DTM ID, when no frame
        /// project is found, when CheckRunningDtmLimit refuses another instance, or on any
        /// exception. The wait cursor shows while the DTM opens, and the previous cursor is
        /// restored in finally.
        /// </summary>
        internal IDTMProxy GetDtmProxyWithDtmID(int nProjectHandle, Guid objectGuid, string stDtmID)
        {
            IDTMProxy oProxy = null;
            if (objectGuid == Guid.Empty || stDtmID == String.Empty)
                return null;

            System.Windows.Forms.Cursor CurorBackup = System.Windows.Forms.Cursor.Current;
            try
            {
                IFrameProject project = FdtHelper.GetFrameProject(stDtmID);
                if (project != null && DtmInstanceController.CheckRunningDtmLimit(project, stDtmID, objectGuid))
                {                    
                    System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    oProxy = project.DTMs[stDtmID].OpenDTM();
                    IFdtOemFrameManager oFdtOemFrameMgr = APEnvironment.FdtOemFrameMgrOrNull;
                    if (oFdtOemFrameMgr != null)
                    {
                        oFdtOemFrameMgr.SetDtmProxy(oProxy);
                    }
                }

                //get the DB-Change-Guard
                APEnvironment.ObjectMgr.GetObjectToRead(_nFdtProjectHandle, objectGuid);
            }
            catch
            {
                // if something went wrong make sure the return value is null!
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = CurorBackup;
            }
            return oProxy;
        }

        /// <summary>
        /// Resolves the DTM ID stored for the object and opens the proxy with it, or returns null
        /// when no ID is found. Each caller in this file releases the proxy through
        /// DtmInstanceController.DisposeDtmProxyAndInstance when done.
        /// </summary>
        internal IDTMProxy GetDtmProxy(int nProjectHandle, Guid objectGuid)
        {
            IDTMProxy oProxy = null;

            string stDtmID = GetDtmIDFromMetaObject(nProjectHandle, objectGuid);
            if (stDtmID != string.Empty)
            {
                oProxy = GetDtmProxyWithDtmID(nProjectHandle, objectGuid, stDtmID);
            }
            return oProxy;
        }
        
        /// <summary>
        /// Opens the device's DTM and picks a communication channel. With exactly one channel it
        /// takes that channel directly; otherwise the user chooses one in SelectCommDtmForm. The
        /// out parameters carry the channel ID and the ID of that channel's first supported
        /// protocol. Both stay empty and null is returned when the project handle is negative, the
        /// object has no DTM ID, the DTM reports no channels, or the dialog is not confirmed. The
        /// DTM proxy is released before returning, and the channel proxy is handed back.
        /// </summary>
        internal ICommChannelProxy GetScannableChannelProxy(IDeviceObject device, out string stProtocolID, out string stChannelID)
        {
            stProtocolID = string.Empty;
            stChannelID = string.Empty;

            ICommChannelProxy oProxy = null;

            // checkout registered dtm
            if (_nFdtProjectHandle >= 0)
            {
                // Open the dtm to get the desired channel ID
                string stDtmID = GetDtmIDFromMetaObject(_nFdtProjectHandle, device.MetaObject.ObjectGuid);
                if (stDtmID == string.Empty)
                    return null;

                IDTMProxy oDtmProxy = GetDtmProxyWithDtmID(_nFdtProjectHandle, device.MetaObject.ObjectGuid, stDtmID);
                if (oDtmProxy != null)
                {
                    // if the DTM provides communication channels
                    if (oDtmProxy.HasCommChannels)
                    {
                        ICommChannelProxyList oCommChannels = oDtmProxy.CommChannels;
                        // if there is only one channel - no selection needed!
                        if (oCommChannels.Count() == 1)
                        {
                            // get protocol and channel id
                            stProtocolID = oCommChannels[0].SupportedProtocols[0].ProtocolId.ToString();
                            stChannelID = oCommChannels[0].ChannelID;
                            oProxy = oCommChannels[0];
                        }
                        else
                        {
                            // show dialog to choose protocol and channel ID
                            string stDtmName = GetDtmDeviceTreeName(device.MetaObject.ObjectGuid, false);

                            // create a dictionary with ChannelID and its supported protocols
                            Dictionary<string, BusCategory[]> oChannelsAndProtocols = new Dictionary<string, BusCategory[]>();
                            foreach (ICommChannelProxy oChannel in oCommChannels)
                            {
                                // Dictionary.Add throws on a repeated key, so the dialog can only
                                // open when every channel of the DTM has a distinct ChannelID.
                                oChannelsAndProtocols.Add(oChannel.ChannelID, oChannel.SupportedProtocols);
                            }

                            // create dtm info object
                            CommDtmInfo oDtmInfo = new CommDtmInfo(stDtmName, device.MetaObject.ObjectGuid, oChannelsAndProtocols, oDtmProxy.DTMDeviceTypeInfo);

                            // show modal dialog to select channel
                            SelectCommDtmForm oSelectComDtmForm = new SelectCommDtmForm(stDtmName);
                            oSelectComDtmForm.Initialize(oDtmInfo);                            
                            // Cancelling leaves both out values empty and the result null.
                            if (oSelectComDtmForm.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                            {
                                // get the selected channel id
                                stChannelID = oSelectComDtmForm.SelectedChannelID;

                                // get protocol and channel id
                                stProtocolID = oCommChannels[stChannelID].SupportedProtocols[0].ProtocolId.ToString();
                                // In the dialog case the channel list is indexed by the selected
                                // ID string; in the single-channel case it is indexed by position
                                // 0.
                                oProxy = oCommChannels[stChannelID];
                            }
                        }
                    }
                    DtmInstanceController.DisposeDtmProxyAndInstance(oDtmProxy, device.MetaObject.ObjectGuid);
                }
            }
            return oProxy;
        }

        /// <summary>
        /// Writes a new bus address into the busAddress attribute of the MasterSlaveBus element in
        /// the DTM's bus information, then applies it with SetBusAddress. Only 1.2.x proxies whose
        /// type is not DeviceDtm are handled. The first address entry carrying such an attribute is
        /// changed and true is returned. Device DTMs, entries without the attribute and failures
        /// all return false. Failures are logged, and are also shown unless dialogs are suppressed
        /// or no frame exists.
        /// </summary>
        internal bool SetStandardDtmBusAddress(Guid objectGuid, string stBusAddress)
        {
            IDTMProxy Proxy = GetDtmProxy(_nFdtProjectHandle, objectGuid);

            if (Proxy != null)
            {
                // set bus-address for standarddtm                   
                try
                {
                    if (Proxy is IFDT12xDTMProxy)
                    {
                        if (Proxy.DTMDeviceTypeInfo.DTMType != DtmCategory.DeviceDtm)
                        {
                            // A single XmlDocument is reused; LoadXml replaces its content for
                            // each address entry.
                            XmlDocument oXmlDocument = new XmlDocument();
                            foreach (BusAddress oAddress in ((IFDT12xDTMProxy)Proxy).BusAddress)
                            {
                                oXmlDocument.LoadXml(oAddress.BusInformationXml);
                                // An entry without a MasterSlaveBus element makes oNodeList[0]
                                // null, so the attribute lookup throws and the catch below reports
                                // the error.
                                XmlNodeList oNodeList = oXmlDocument.GetElementsByTagName("MasterSlaveBus");
                                if (oNodeList != null)
                                {
                                    System.Diagnostics.Debug.Assert(oNodeList.Count == 1, "More than one Address Xml Tag!");
                                    XmlAttribute oAttribute = oNodeList[0].Attributes["busAddress"];
                                    if (oAttribute != null)
                                    {
                                        oAttribute.Value = stBusAddress;
                                        // this is a standard DTM!
                                        BusAddress oNewBusAddress = new BusAddress(oXmlDocument.OuterXml);
                                        // BusAddressString is set alongside the edited XML, so
                                        // both forms carry the new address when it is applied.
                                        oNewBusAddress.BusAddressString = stBusAddress;
                                        ((IFDT12xDTMProxy)Proxy).SetBusAddress(false, oNewBusAddress);                                     
                                        DtmInstanceController.DisposeDtmProxyAndInstance(Proxy, objectGuid);
                                        return true;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    FdtHelper.LogFdtMessage( LogEventTypeEnum.LOG_ERROR, this.ToString(), Strings.ErrorSettingBusAddress);
                    if (!_bSuppressDialogs && APEnvironment.Engine.Frame != null)
                    {
                        APEnvironment.MessageService.Error(Strings.ErrorSettingBusAddress, "ErrorSettingBusAddress");
                    }                    
                }
                DtmInstanceController.DisposeDtmProxyAndInstance(Proxy, objectGuid);
            }           
            return false;
        }

        internal DtmFunctionStorage DtmFunctionStorage { get { return _dtmFunctionStorage; } }
        
        /// <summary>
        /// Returns the live dictionary, not a copy, so changes made by callers affect the node-ID
        /// lookups in DownloadAllChildren.
        /// </summary>
        internal Dictionary<string, Guid> DtmIdDictionary
        {
            get { return _dtmIdToObjectGuid; }
        }

        internal Dictionary<Guid, IFrameProject> FrameProjectList
        {
            get { return _frameProjects; }
        }

        #endregion

        #region internal Properties

        /// <summary>
        /// GetDtmParameterXml, SetDtmParameterXml, SetStandardDtmBusAddress and
        /// GetScannableChannelProxy use this handle instead of taking a handle argument.
        /// GetScannableChannelProxy does nothing while it is negative.
        /// </summary>
        internal int FdtProjectHandle
        {
            set { _nFdtProjectHandle = value; }
            get { return _nFdtProjectHandle; }
        }

        internal int MaxNumberOfDtmInstances
        {
            get
            {
                // Every read of this property calls Initialize before returning the limit from
                // DtmInstanceController.
                Initialize();
                return DtmInstanceController.NumberOfDtmInstancesAllowed;
            }
        }

        /// <summary>
        /// The same flag DownloadAllChildren sets during batch downloads. While it is true,
        /// ShowDialog returns Cancel without prompting.
        /// </summary>
        internal bool SuppressPrivateDialogs
        {
            get { return _bSuppressDialogs; }
            set { _bSuppressDialogs = value; }
        }

        /// <summary>
        /// Returns false when no primary project is open. The error count from the object manager
        /// is discarded.
        /// </summary>
        internal bool CheckProjectLoadFinished()
        {
            if ( APEnvironment.Engine.Projects.PrimaryProject == null )
                return false;

            int errCount;
            return APEnvironment.ObjectMgr.IsLoadProjectFinished(APEnvironment.Engine.Projects.PrimaryProject.Handle, out errCount);
        }

        internal bool VerboseMode
        {
            get { return _bIsVerboseMode; }
        }

        internal bool OpenDefaultDtmFuncWithEditor
        {
            get { return _bOpenDefaultDtmFuncWithEditor; }
        }

        internal bool UseFdtUserManagement
        {
            get { return _bUseFdtUserManagement; }
        }

        internal bool CloseDtmFunctionsWithEditor
        {
            get { return _bCloseDtmFunctionsWithEditor; }
        }

        internal bool RestrictDtmInstanceCount
        {
            get { return DtmInstanceController.RestrictDtmInstanceCount; }
        }
        #endregion

        #region private Functions - Init, LoadFdtOptions

        /// <summary>
        /// Copies the FDT option values into fields. The instance limits on DtmInstanceController
        /// are applied only when an engine exists and no primary project is open. Changed limit
        /// options therefore take effect only when this runs again with no project loaded.
        /// </summary>
        private void LoadFdtOptions()
        {
            _bCloseDtmFunctionsWithEditor = FdtOptionHelper.CloseDtmFunctionsWithEditor;
            _bCreateTempDevdescFiles = FdtOptionHelper.CreateTempDevdescFiles;
            _bIsVerboseMode = FdtOptionHelper.VerboseMode;
            _bUseFdtUserManagement = FdtOptionHelper.UseFdtUserManagement;
            _bDownloadDtmsBeforeLogin = FdtOptionHelper.DownloadDtmsBeforeLogin;
            _bSetDtmsOfflineAfterLogout = FdtOptionHelper.SetDtmsOfflineAfterLogout;
            _bEnableDtmErrorPopups = FdtOptionHelper.EnableDtmErrorPopups;
            _bOpenDefaultDtmFuncWithEditor = FdtOptionHelper.OpenDefaultDtmFuncWithEditor;

            //Testcenter Tests that tests the References to the FDT-DLLs hat either a Project Open or Project Closed.
            //Depending on these cases sometimes the Cofnig Engine is not available, so we have to check if APEnvironment.Engine is available before
            if (APEnvironment.Engine != null && APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                DtmInstanceController.RestrictDtmInstanceCount = FdtOptionHelper.RestrictDtmInstanceCount;
                DtmInstanceController.NumberOfDtmInstancesAllowed = FdtOptionHelper.MaxNumberOfDtms;
                DtmInstanceController.MinimumFreeMemory = FdtOptionHelper.MinMemory;
            }
        }
        #endregion

        #region IEnvironment

        /// <summary>
        /// Gets the IDTMCallbackInterceptor which can be used to intercept some method calls on the IEnvironment and IDBAdapter interface.
        /// </summary>
        public IDTMCallbackInterceptor CallbackInterceptor
        {
            // Returns null, so no interceptor is supplied.
            get { return null; }
        }

        public IDBAdapter2 Database
        {
            // This class itself serves as the database adapter here and as the GUI environment
            // below.
            get { return this; }
        }
        
        public IEnvironmentCommChannels EnvironmentCommChannels
        {
            // The cast throws InvalidCastException if the communication manager does not implement
            // IEnvironmentCommChannels.
            get { return (IEnvironmentCommChannels)_commMgr; }
        }
        
        public IEnvironmentGui EnvironmentGui
        {
            get { return this; }
        }
        
        public IMultiUserEnvironment MultiUserEnvironment
        {
            // The multi-user, CLR extension and custom bus-address services are not offered; each
            // returns null.
            get { return null; }
        }
        
        public IClrExtensionManager ClrExtensionManager
        {
            get { return null; }
        }

        public ICustomBusAddressProvider CustomBusAddressProvider
        {
            get { return null; }
        }

        /// <summary>
        /// Builds the caption as the device tree name followed directly by the default caption,
        /// which is first translated when it is an application ID. No separator is inserted between
        /// the two parts.
        /// </summary>
        public string GetWindowCaption(string dtmID, string defaultCaption, bool defaultCaptionIsApplicationID)
        {
            String sResult = GetDtmDeviceTreeName(dtmID, true);
            if (defaultCaptionIsApplicationID)
                sResult += FdtHelper.GetNameForDtmApplicationID(defaultCaption);
            else
                sResult += defaultCaption;

            return sResult;
        }

        public IEnvironmentDialog OpenDialog(string dtmID, string caption, bool captionIsApplicationID, bool sizable, IEnvironmentWindowCallback callback)
        {
            // Returns null when the DTM ID maps to no device object. Otherwise the host is built
            // with the device tree name and the caption, and the callback is attached before the
            // dialog goes back to the DTM.
            Guid deviceGuid = GetDeviceObjectGuid(dtmID);
            if (deviceGuid == Guid.Empty)
                return null;

            if (captionIsApplicationID)
                caption = FdtHelper.GetNameForDtmApplicationID(caption);

            DtmModalHostControl modalFormHost = new DtmModalHostControl(GetDtmDeviceTreeName(deviceGuid, true), caption, sizable, deviceGuid);
            if (modalFormHost != null)
            {
                modalFormHost.SetCallback(callback);
                return modalFormHost;
            }

            return null;
        }

        public ResultMessageEnum ShowDialog(string dtmID, string text, string caption, MessageButtonsEnum buttons, MessageTypeEnum icon, DefaultMessageButtonsEnum defaultButton, string helpFile, string helpContext)
        {
            // With no frame, or with dialogs suppressed, nothing is shown and Cancel is returned.
            if (APEnvironment.Engine.Frame != null && !_bSuppressDialogs)
            {
                // A plain OK box with a non-question icon is shown as an error, information or
                // warning message and returns Cancel. Any other icon in this case shows nothing.
                if ( buttons == MessageButtonsEnum.OK && icon != MessageTypeEnum.Question )
                {
                    switch ( icon )
                    {
                        case MessageTypeEnum.Error:
                            APEnvironment.MessageService.Error(text, "ShowErrorDialogWithOKButton");
                            break;
                        case MessageTypeEnum.Information:
                            APEnvironment.MessageService.Information(text, "ShowInformationDialogWithOKButton");                          
                            break;
                        case MessageTypeEnum.Warning:
                            APEnvironment.MessageService.Warning(text, "ShowWarningDialogWithOKButton");
                            break;
                    }
                    return ResultMessageEnum.Cancel;
                }

                PromptChoice buttonChoice;
                PromptResult defaultChoice;

                // Button1, Button2 and Button3 map to Yes, No and More. Unlisted values fall back
                // to OK.
                switch ( defaultButton )
                {
                    case DefaultMessageButtonsEnum.Button1:
                        defaultChoice =  PromptResult.Yes;
                        break;
                    case DefaultMessageButtonsEnum.Button2:
                        defaultChoice =  PromptResult.No;
                        break;
                    case DefaultMessageButtonsEnum.Button3:
                        defaultChoice =  PromptResult.More;
                        break;
                    case DefaultMessageButtonsEnum.OK:
                    default:
                        defaultChoice =  PromptResult.OK;
                        break;
                    case DefaultMessageButtonsEnum.Ignore:
                        defaultChoice = PromptResult.Ignore;
                        break;
                    case DefaultMessageButtonsEnum.Retry:
                        defaultChoice = PromptResult.Retry;
                        break;
                    case DefaultMessageButtonsEnum.Cancel:
                        defaultChoice =  PromptResult.Cancel;
                        break;
                }

                // Unlisted button sets fall back to a single OK button. For example, YesNo with
                // Button2 as default prompts Yes/No with No preselected.
                switch ( buttons )
                {
                    default:
                    case MessageButtonsEnum.OK:
                        buttonChoice = PromptChoice.OK;
                        break;
                    case MessageButtonsEnum.OKCancel:
                        buttonChoice = PromptChoice.OKCancel;
                        break;
                    case MessageButtonsEnum.RetryCancel:
                        buttonChoice = PromptChoice.RetryCancel;
                        break;
                    case MessageButtonsEnum.AbortRetryIgnore:
                        buttonChoice = PromptChoice.AbortRetryIgnore;
                        break;
                    case MessageButtonsEnum.YesNo:
                        buttonChoice = PromptChoice.YesNo;
                        break;
                    case MessageButtonsEnum.YesNoMore:
                        buttonChoice = PromptChoice.YesNoMore;
                        break;
                }

                // A More answer comes back as Button3, and any answer not listed comes back as
                // Cancel.
                switch ( APEnvironment.MessageService.Prompt(text, buttonChoice, defaultChoice, "ShowDialog") )
                {
                    case PromptResult.OK:
                        return ResultMessageEnum.Ok;
                    case PromptResult.Retry:
                        return ResultMessageEnum.Retry;
                    case PromptResult.Ignore:
                        return ResultMessageEnum.Ignore;
                    case PromptResult.Yes:
                        return ResultMessageEnum.Yes;
                    case PromptResult.No:
                        return ResultMessageEnum.No;
                    case PromptResult.More:
                        return ResultMessageEnum.Button3;
                    default:
                    case PromptResult.Cancel:
                        return ResultMessageEnum.Cancel;
                }
            }

            return ResultMessageEnum.Cancel;
        }

        /// <summary>
        /// Shows a message box to notify the user about an DTM UiFunction which could
        /// not be closed automatically.
        /// </summary>
        /// <param name="dtmId">
        /// DTM for which to show the notification.
        /// </param>
        /// <param name="uiFunction">
        /// The DTM function that cannot close independently.
        /// </param>
        /// <param name="dtmTag">
        /// The tag of the DTM instance.
        /// </param>
        /// <param name="unexpectedError">
        /// Flag indicating whether the notification is based on an unexpected error.
        /// </param>
        /// <returns>
        /// If user confirms returns true otherwise false.
        /// </returns>
        public bool NotifyUiFunctionFailedToClose(string dtmId, UiFunction uiFunction, String dtmTag, bool unexpectedError)
        {
            // Only logs the failure, at critical level for an unexpected error and at warning
            // level otherwise, with the function label in the message. No box is shown, and true
            // is always returned.
            if (unexpectedError)
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.LOG_CRITICAL, dtmId, String.Format(Strings.ErrClosingUIFunction, uiFunction.Label));
            }
            else
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.LOG_WARNING, dtmId, String.Format(Strings.ErrClosingUIFunction, uiFunction.Label));
            }
            return true;
        }
        #endregion        
    }
}
