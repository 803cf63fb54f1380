/*
 * Coordinates the scan dialog of an ASi master. It reads the slaves the project already holds
 * under the root device, scans the live devices through the custom scan service, changes the
 * addresses of selected scanned slaves on the device, and copies scanned configurations into the
 * project. existingSlaves, keyed by address, is reloaded at construction and after each device the
 * import dialog creates. scannedSlaves and the shared ASiAddressManager are replaced on each
 * successful Scan. The views (ScanControl and ScanDialog) must be assigned before Scan or a
 * selection change, because those paths call into them. Scan reports failures and closes the
 * dialog, while ReAddress reports them and rethrows.
 */
using System;
using System.Drawing.Design;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceScan;
using PELTELOR.ElreVia.DeviceEditor;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.DeviceEditorASInterface.Scan
{
    /// <summary>
    /// UI and event handling of the DeviceScanForm.
    /// </summary>
    /// Model in the form of a list of SlaveConfigs.
    /// Views in the form of ScanControl and ScanDialog.
    /// 
    /// Most of the logic is provied by the controller but in some cases it has
    /// been more practical to implement the logic in the view.
    class ScanDialogController
    {
        /// <summary>
        /// Project slaves by address; the stored configs also give the object guids that
        /// CheckImportPossible matches against the import target.
        /// </summary>
        private Dictionary<byte, SlaveConfig> existingSlaves = new Dictionary<byte, SlaveConfig>();
        /// <summary>
        /// Result of the last successful scan; it is shown again after each device is created
        /// through the import dialog.
        /// </summary>
        private List<SlaveConfig> scannedSlaves = new List<SlaveConfig>();
        /// <summary>
        /// Shared with OnlineAddressTable through AddressManager; Scan hands it the scanned slaves.
        /// </summary>
        private ASiAddressManager addressManager = new ASiAddressManager();
        /// <summary>
        /// Master device object; after the import dialog creates a device it is fetched again, so
        /// later reloads see the new children.
        /// </summary>
        private IDeviceObject _rootDevice;
        /// <summary>
        /// Existing slaves by address.
        /// </summary>
        /// Field-backed property.
        internal Dictionary<byte, SlaveConfig> ExistingSlaves
        {
            get
            {
                return existingSlaves;
            }
        }

        public ASiAddressManager AddressManager
        {
            get
            {
                return addressManager;
            }
        }
        private ScanControl _scanControl;
        private List<ASiSlaveNode> selectedNodes = new List<ASiSlaveNode>();
        /// <summary>
        /// The scan control as a view object.
        /// </summary>
        /// Field-backed property.
        public ScanControl ScanControl
        {
            get
            {
                return _scanControl;
            }

            set
            {
                _scanControl = value;
            }
        }

        private DeviceScanForm scanDialog;

        /// <summary>
        /// The form as a view object.
        /// </summary>
        public DeviceScanForm ScanDialog
        {
            get
            {
                return scanDialog;
            }

            set
            {
                scanDialog = value;
            }
        }

        /// <summary>
        /// Currently selected tree items.
        /// </summary>
        internal List<ASiSlaveNode> SelectedNodes
        {
            get
            {
                return selectedNodes;
            }
            // Called by the tree on selection changed:
            set
            {
                // Copy is enabled only for exactly one selected node; a null or empty list, or
                // more than one node, disables it.
                selectedNodes = value;
                bool enabled = (selectedNodes != null && selectedNodes.Count == 1);
                ScanDialog.EnableCopy(enabled);
            }
        }

        public ScanDialogController(IDeviceObject rootDevice)
        {
            _rootDevice = rootDevice;
            // Existing slaves are loaded at once, so address checks work before the first scan.
            ReloadExistingSlaves(rootDevice);
        }

        /// <summary>
        /// Clears and refills the map; when two loaded configs share an address, the later one
        /// wins.
        /// </summary>
        private void ReloadExistingSlaves(IDeviceObject rootDevice)
        {
            List<SlaveConfig> existingS = ConfigManager.LoadExistingSlaves(rootDevice);
            existingSlaves.Clear();
            foreach (SlaveConfig cfg in existingS)
            {
                existingSlaves[cfg.Address] = cfg;
            }
        }

        /// <summary>
        /// Connects to the root device, reads the master's scan service and disconnects before
        /// parsing the data into SlaveConfigs. Every connector yields one config from its parameter
        /// 0x100. The list, the view and the address manager are updated together. The using block
        /// disposes the scan service on every path.
        /// </summary>
        internal void Scan()
        {
            try
            {
                using (ICustomScanService scanService = APEnvironment.CustomScanService)
                {
                    if (scanService.Connect(_rootDevice))
                    {
                        IServiceReader reader = scanService.OpenScanService((ushort)ASiModuleType.MASTER);
                        List<IScanConnector> connectors = scanService.ParseScanResult(reader);
                        scanService.Disconnect();

                        List<SlaveConfig> scannedS = new List<SlaveConfig>();
                        foreach (IScanConnector con in connectors)
                        {
                            SlaveConfig scannedSlave = new SlaveConfig();
                            // Three fields are read in sequence from this parameter's data: a
                            // profile byte, an extended-features byte, then a 16-bit profile
                            // subset.
                            IScanParameter param = con.GetParameter(0x100);
                            byte profile = param.Data.ReadByte();
                            byte extendedFeatures = param.Data.ReadByte();
                            ushort profileSubset = param.Data.ReadUInt16();
                            scannedSlave.ApplyValues(profile, extendedFeatures, profileSubset);
                            scannedS.Add(scannedSlave);
                        }
                        // The list is replaced only after every connector has parsed, so an
                        // exception inside the loop leaves the previous scan result in place.
                        scannedSlaves = scannedS;
                        ScanControl.DisplaySlaves(scannedSlaves);
                        AddressManager.Slaves = scannedSlaves;
                    }
                    else
                    {
                        // Thrown inside the try, so the OnlineManagerException handler below
                        // reports it as a device connection error and closes the dialog.
                        throw new OnlineManagerException(Strings.ErrorConnectTarget);
                    }
                }
            }
            catch (ApplicationNotLoggedInException ex)
            {
                // Each handler shows a message and closes the dialog. The handlers run from
                // specific to general, so the final Exception clause only takes what the others do
                // not.
                APEnvironment.MessageService.Error(ex.Message, "ErrorApplicationNotLoggedIn");
                Close();
            }
            catch (UnknownCommandException ex)
            {
                APEnvironment.MessageService.Error(ex.Message, "ErrorUnknownCommand");
                Close();
            }
            catch (OnlineManagerException ex)
            {
                APEnvironment.MessageService.Error(string.Format(Strings.ErrorDeviceConnection, ex.Message), "ErrorDeviceConnection");
                Close();
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(string.Format(Strings.UnexpectedError, ex.Message), "Exception");
                Close();
            }
        }

        /// <summary>
        /// Skipped when the form was never assigned or is already disposed, since an error can
        /// arrive while the dialog is gone.
        /// </summary>
        private void Close()
        {
            if (scanDialog != null && !scanDialog.IsDisposed)
            {
                scanDialog.Close();
            }
        }

        /// <summary>
        /// Connects one scanner for all selected nodes. Each node's address is changed only after a
        /// warning prompt when the project holds a slave with a different profile at the new
        /// address; answering No skips that node. The loop runs over a snapshot, so it is
        /// unaffected if the selection list changes while a prompt is open. The scanner is
        /// disconnected in the finally block on every path.
        /// </summary>
        internal void ReAddress()
        {
            DeviceScanner scanner = new DeviceScanner();
            try
            {
                scanner.Connect(_rootDevice);
                foreach (ASiSlaveNode node in new List<ASiSlaveNode>(SelectedNodes))
                {
                    byte oldAddress = node.Config.Address;
                    byte newAddress = node.NewAddress;
                    // With new address 5 held in the project by a slave of another profile, the
                    // prompt appears; a free address, or one with an equal profile, goes straight
                    // to the device.
                    if (existingSlaves.ContainsKey(newAddress) && !existingSlaves[newAddress].IsProfileEqual(node.Config))
                    {
                        string newAddressString = ASiAddressParser.Format(newAddress);
                        string warning = string.Format(Strings.WarningScanConfigMismatch, newAddressString);
                        if (APEnvironment.MessageService.Prompt(warning, PromptChoice.YESNO, PromptResult.NO, "WarningScanConfigMismatch") == PromptResult.NO)
                        {
                            continue;
                        }
                    }
                    // The node's config takes the new address only when the device reports
                    // success; on false it keeps the old address.
                    if (scanner.ChangeAddress(oldAddress, newAddress))
                    {
                        node.Config.Address = node.NewAddress;
                    }
                }
                Cursor cur = Cursor.Current;
                try
                {
                    Cursor.Current = Cursors.WaitCursor;
                    // Ten million ticks of 100 ns each is one second, spent with the wait cursor,
                    // which the finally block restores.
                    Delay(10000000);
                }
                finally
                {
                    Cursor.Current = cur;
                }
            }
            catch (OnlineManagerException ex)
            {
                APEnvironment.MessageService.Error(string.Format(Strings.ErrorDeviceConnection, ex.Message), "Scan.ErrorConnect");
                // Rethrown after the message so the caller sees the failure; the outer finally
                // still disconnects the scanner.
                throw ex;
            }
            catch (Exception ex)
            {
                APEnvironment.MessageService.Error(string.Format(Strings.UnexpectedError, ex.Message), "Exception");
                throw ex;
            }
            finally
            {
                scanner.Disconnect();
            }
        }

        /// <summary>
        /// Waits timeout ticks (100 ns each) by polling the clock, pumping window messages and
        /// sleeping 1 ms per pass, so the UI keeps painting. Other UI handlers can therefore run
        /// during the wait.
        /// </summary>
        private void Delay(int timeout)
        {
            long currentTime = DateTime.Now.Ticks;
            long endTime = currentTime;
            while (endTime < currentTime + timeout)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(1);
                endTime = DateTime.Now.Ticks;
            }
        }

        /// <summary>
        /// The configs of the currently selected slaves with new addresses.
        /// </summary>
        internal List<SlaveConfig> GetImportSlaves()
        { 
            // Returns the nodes' own config objects in selection order, not copies; an empty
            // selection yields an empty list.
            List<SlaveConfig> slaveList = new List<SlaveConfig>();
            foreach (ASiSlaveNode slaveNode in SelectedNodes)
            {
                slaveList.Add(slaveNode.Config);
            }
            return slaveList;
        }

        /// <summary>
        /// Return true if a slave config is different from existing ones.
        /// </summary>
        internal bool IsDifferent(SlaveConfig config)
        {
            // Unlike CheckOverwrite, a free address also counts as different: address 9 with no
            // existing slave gives true.
            return !existingSlaves.ContainsKey(config.Address) || !config.IsAsiConfigEqual(existingSlaves[config.Address]);
        }

        /// <summary>
        /// Whether in the current selection there is an existing slave with a different configuration.
        /// </summary>
        /// <returns>true if there is an existing slave with a different configuration</returns>
        internal bool CheckOverwrite()
        {
            // Stops at the first selected config that would overwrite a differing existing slave.
            foreach (SlaveConfig config in GetImportSlaves())
            {
                if (CheckOverwrite(config))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Whether there is an existing slave on the same address with a different configuration.
        /// </summary>
        /// <param name="config">the configuration of the current slave</param>
        /// <returns>true if there is an existing slave with a different configuration</returns>
        private bool CheckOverwrite(SlaveConfig config)
        {
            // A free address gives false; an occupied one gives true only when the ASi
            // configurations differ.
            if (existingSlaves.ContainsKey(config.Address) && !config.IsAsiConfigEqual(existingSlaves[config.Address]))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copy the selected configuration to the project.
        /// </summary>
        internal void CopyAllToProject()
        {
            // Adds all selected configs under the root device as one undoable step; when
            // AddDevices returns false or throws, the whole step is undone.
            IMetaObject parent = ((IObject)_rootDevice).MetaObject;
            bool success = false;
            IUndoManager undo = APEnvironment.ObjectMgr.GetUndoManager(parent.ProjectHandle);
            try
            {
                undo.BeginCompoundAction(Strings.ScanASiCommandName);
                List<SlaveConfig> slaveList = GetImportSlaves();
                success = ConfigManager.AddDevices(parent.ProjectHandle, parent.ObjectGuid, slaveList);
            }
            finally
            {
                // The compound action is closed before Undo, so Undo reverts everything done
                // inside it.
                undo.EndCompoundAction();
                if(!success)
                {
                    undo.Undo();
                }
            }
        }
        
        /// <summary>
        /// Current import target, updated from the project tree selection; the filter lambda reads
        /// this field on every match, so it follows selection changes.
        /// </summary>
        private IMetaObject target;
        /// <summary>
        /// Non-null while the import dialog is open; it blocks a second dialog and receives target
        /// changes.
        /// </summary>
        private ICreateDeviceDialog importDialog = null;

        internal void CopyToProject()
        {
            // Don't do anything if: Current config is not unique or copy dialog is already running.
            if (SelectedNodes.Count == 1 && importDialog == null)
            {
                ASiSlaveNode scanInfo = SelectedNodes[0];
                // The scan dialog stays hidden while the import dialog is open and is shown again
                // when that form closes.
                ScanDialog.Hide();
                IProject project = APEnvironment.Engine.Projects.PrimaryProject;
                Guid rootGuid = ((IObject)_rootDevice).MetaObject.ObjectGuid;
                target = GetSelectedObject(project);
                ScanDeviceFilter filter = new ScanDeviceFilter();
                filter.check = (IDeviceDescription device) => 
                {
                    // Reads the target field at call time, not the value captured when the filter
                    // was built.
                    return CheckImportPossible(target, scanInfo, device);
                };
                importDialog = APEnvironment.DeviceMgr.GetCreateDeviceDialog(target, filter);
                EventHandler createdDeviceHandler =
                    (object e, EventArgs args) =>
                    {
                        // After creation the new device gets the scanned config, the root device
                        // is fetched again, existing slaves are reloaded, and the scanned list is
                        // redrawn against them.
                        Guid gd = importDialog.CreatedDevice;
                        if (scanInfo != null)
                        {
                            ConfigManager.UpdateSlave(project.Handle, gd, scanInfo.Config);
                        }
                        _rootDevice = APEnvironment.DeviceMgr.CreateInfo(project.Handle, rootGuid).Object as IDeviceObject;
                        ReloadExistingSlaves(_rootDevice);
                        ScanControl.DisplaySlaves(scannedSlaves);
                    };
                importDialog.DeviceCreated += createdDeviceHandler;
                Form copyDeviceForm = importDialog as Form;
                FormClosedEventHandler formClosedHandler =
                    (object e, FormClosedEventArgs args) =>
                    {
                        // Unhooks the creation handler and clears importDialog so a later copy can
                        // open a new dialog.
                        importDialog.DeviceCreated -= createdDeviceHandler;
                        importDialog = null;
                        ScanDialog.Show(APEnvironment.FrameForm);
                    };
                copyDeviceForm.FormClosed += formClosedHandler;
                copyDeviceForm.Show(APEnvironment.FrameForm);
            }
        }

        /// <summary>
        /// Check whether an import of a device is possible with the given parameters.
        /// </summary>
        /// <param name="target">the currently selected target device</param>
        /// <param name="scanInfo">the scan information of the device node to be imported</param>
        /// <param name="device">the device to be checked</param>
        /// <returns>true if the import is possible</returns>
        private bool CheckImportPossible(IMetaObject target, ASiSlaveNode scanInfo, IDeviceDescription device)
        {
            // Only slave-type devices qualify, and only when a target is selected. The target must
            // be the root master itself or the object of an existing slave.
            if ((device.DeviceIdentification.Type == (ushort)ASiModuleType.SLAVE) && target != null)
            {
                bool isExistingSlaveTarget = false;
                if (((IObject)_rootDevice).MetaObject != null && target.ObjectGuid == ((IObject)_rootDevice).MetaObject.ObjectGuid)
                {
                    isExistingSlaveTarget = true;
                }
                else
                {
                    // No break: any matching existing slave sets the flag.
                    foreach (SlaveConfig config in existingSlaves.Values)
                    {
                        if (config.ObjectGuid == target.ObjectGuid)
                        {
                            isExistingSlaveTarget = true;
                        }
                    }
                }
                if (isExistingSlaveTarget)
                {
                    // If profile matches master default profile then the device will be added.
                    if (ConfigManager.GetDefaultDeviceID(_rootDevice) == device.DeviceIdentification.Id)
                    {
                        return true;
                    }
                    // Otherwise check if the profile matches exactly:
                    foreach (IConnector plug in device.Connectors)
                    {
                        // Only slave-role connectors are compared; the first one whose profile
                        // equals the scanned slave's accepts the device.
                        if (plug.ConnectorRole == ConnectorRole.Slave)
                        {
                            SlaveConfig config = new SlaveConfig();
                            config.LoadAsiData(plug);
                            if (config.IsProfileEqual(scanInfo.Config))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Recomputes the target from the tree; an open import dialog is pointed at it as well.
        /// </summary>
        internal void ChangeDeviceTreeSelection(Core.IProject project)
        {
            target = GetSelectedObject(project);
            if (importDialog != null)
            {
                importDialog.ChangeTarget(target);
            }
        }

        /// <summary>
        /// Return target object if exactly one node is selected otherwise null.
        /// </summary>
        private Core.Objects.IMetaObject GetSelectedObject(Core.IProject primaryProject)
        {
            // Returns null for a null project and for zero or several selected nodes.
            if (primaryProject != null)
            {
                ISVNode[] nodes = primaryProject.SelectedSVNodes;
                if ((nodes != null) && (nodes.Length == 1))
                {
                    return nodes[0].GetObjectToRead();
                }
            }
            return null;
        }

    }

    /// <summary>
    /// Adapts a predicate to the catalogue filter interface; check must be assigned before Match
    /// runs, as CopyToProject does.
    /// </summary>
    class ScanDeviceFilter : IDeviceCatalogueFilter
    {
        internal Predicate<IDeviceDescription> check = null;

        public bool Match(IDeviceDescription device)
        {
            return check(device);
        }
    }
}
