/*
 * Drives the dialog that scans the network below one master and copies a found device's identity
 * onto a chosen slave in the project. The constructor resolves the master's root device. Init then
 * stores the slave and its vendor and device IDs, and loads the existing slaves and the master
 * configuration. ScanDialog must be set before Scan, HideUsedSlaves or SelectedNodes are used,
 * because these push results to the view. Scan fetches the devices, attaches the best-fitting
 * device description to each, and shows only entries that match the slave's IDs and, if requested,
 * are not already in use. CopyToProject writes the single selected entry back after a subnet
 * check.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;


using PELTELOR.ElreVia.Controller;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Component;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.DeviceEditor.Util;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.ProfinetIO.Configurator;
using PELTELOR.ElreVia.ProfinetIO.Data;
using PELTELOR.ElreVia.ProfinetIO.Util;
using PELTELOR.ElreVia.ProfinetIO.Config;
using PELTELOR.ElreVia.ProfinetIO.Scan;
using PELTELOR.ElreVia.ProfinetIO.Compatibility;


namespace PELTELOR.ElreVia.ProfinetIO.Online
{
    /// <summary>
    /// Controller class for the Scan... Dialog.
    /// </summary>
    internal class ScanDialogController
    {
        /// <summary>
        /// Type number marking a slave module. It is used both to filter the device repository and
        /// to find the connector that carries the module ident number.
        /// </summary>
        private const int SlaveModuleType = 81;

        /// <summary>
        /// For an explicit connector, the master's object is cast to a connector and its device
        /// object is taken; otherwise the object itself is the device. Either way, _rootDevice is
        /// what the scanner scans.
        /// </summary>
        public ScanDialogController(PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo masterInfo)
        {
            this.masterInfo = masterInfo;

            if (masterInfo.IsExplicitConnector)
            {
                _rootDevice = ((PELTELOR.ElreVia.DeviceObject.IConnector)(PELTELOR.ElreVia.DeviceObject.IExplicitConnector)masterInfo.Object).GetDeviceObject();
            }
            else
            {
                _rootDevice = (PELTELOR.ElreVia.DeviceObject.IDeviceObject)masterInfo.Object;
            }
        }


        /// <summary>
        /// sets/gets the ScanDialog (=view of this controller)
        /// </summary>
        public DeviceScanForm ScanDialog
        {
            set { scanDialog = value; }
            get { return scanDialog; }
        }
        private PELTELOR.ElreVia.DeviceObject.IDeviceObject _rootDevice;
        /// <summary>
        /// Complete result of the last scan. Match filters it anew each time the list is shown.
        /// </summary>
        private List<PNScanInfo> scannedSlaves = new List<PNScanInfo>();
        private List<PNScanInfo> selectedNodes = new List<PNScanInfo>();
        /// <summary>
        /// Slaves already configured under the master; Match compares their station names to hide
        /// devices that are in use.
        /// </summary>
        private List<SlaveConfig> existingSlaves = new List<SlaveConfig>();
        private PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo masterInfo;
        private PELTELOR.ElreVia.ProfinetIO.Data.MasterConfig masterConfig;
        private DeviceScanForm scanDialog;
        private PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo slaveInfo;
        private uint deviceID;
        private uint vendorID;
        private bool hideUsedSlaves;
        private DeviceScanner scanner = new DeviceScanner();
        internal List<PNScanInfo> SelectedNodes
        {
            get { return this.selectedNodes; }
            // Copying is enabled only when exactly one entry is selected and it has a device
            // description, because UpdateSlave reads that description. ScanDialog must already be
            // set.
            set 
            { 
                this.selectedNodes = value;
                bool enabled = this.selectedNodes != null && this.selectedNodes.Count == 1;
                enabled = enabled && this.selectedNodes[0].Devdesc != null;
                this.ScanDialog.EnableCopy(enabled);
            }
        }

        internal void ReloadExistingSlaves()
        {
            PELTELOR.ElreVia.DeviceObject.IDeviceObject rootDevice = _rootDevice;
            
            this.ReloadExistingSlaves(rootDevice);
        }

        /// <summary>
        /// Replaces the cached slave list with the one the config manager loads for this master's
        /// info.
        /// </summary>
        private void ReloadExistingSlaves(PELTELOR.ElreVia.DeviceObject.IDeviceObject rootDevice)
        {
            ConfigController ctrl = APEnvironment.ConfigController;
            ConfigManager cfgMgr = ctrl.ConfigManager;

            List<SlaveConfig> list = cfgMgr.LoadSlaves(this.masterInfo);
            this.existingSlaves = list;
        }

        /// <summary>
        /// Scan all devices for the specified master
        /// </summary>
        internal void Scan()
        {
            // Starts empty so that, if scanning or filtering throws, the finally block shows an
            // empty table instead of stale rows.
            List<PNScanInfo> slaveList = new List<PNScanInfo>();
            try
            {
                this.scannedSlaves = this.scanner.Scan(this._rootDevice);
                this.UpdateDeviceDescriptions();
                slaveList = this.scannedSlaves.FindAll(this.Match);
            }
            catch (PELTELOR.ElreVia.Core.Online.OnlineManagerException e)
            {
                // Connection failures and any other exception are reported to the user and then
                // rethrown to the caller.
                APEnvironment.MessageService.Error(string.Format(ScanRes.ErrorDeviceConnection, e.Message),
                    "ScanDialog.ErrorDeviceConnection");
                throw e;
            }
            catch (Exception uex)
            {
                APEnvironment.MessageService.Error(string.Format(ScanRes.UnexpectedError, uex.Message),
                    "ScanDialog.UnexpectedError");
                throw uex;
            }
            finally
            {
                // Runs on success and on failure, so the view is refreshed after every scan
                // attempt.
                scanDialog.DisplaySlaves(slaveList);
            }

        }

        /// <summary>
        /// Finds in scan list and update device descriptions
        /// </summary>
        private void UpdateDeviceDescriptions()
        {
            // Needs masterConfig from Init. Every entry's Devdesc is overwritten, and it becomes
            // null when no description fits.
            foreach (PNScanInfo scanInfo in this.scannedSlaves)
            {
                scanInfo.Devdesc = ScanDialogController.FindSlaveDevdesc(
                    this.masterConfig.ScanModuleIdentNrSupported, scanInfo);
            }
        }

        /// <summary>
        /// Candidates are slave-type descriptions whose ID starts with the ID built from the vendor
        /// and product. With ident numbers supported, only candidates whose slave connector reports
        /// the scanned ident number count, and an entry without an ident number gets null. Without
        /// that support, every candidate counts. Of those that count, the one whose version text
        /// compares greatest wins. Example: versions "1.0", "1.2" and "1.1" yield the "1.2"
        /// description. The result is null when nothing counts.
        /// </summary>
        internal static IDeviceDescription FindSlaveDevdesc(bool scanModuleIdentNrSupported, PNScanInfo scanInfo)
        {
            string deviceID = DevicePNIOScanFactory.CreateDeviceID(scanInfo.iVendorId, scanInfo.iProductID);
            List<IDeviceDescription> matchingDevdescs = GetMatchingDevdescs(scanInfo.iVendorId, scanInfo.iProductID);
            if (scanModuleIdentNrSupported)
            {
                if (scanInfo.hasIdentNr)
                {
                    IDeviceDescription dd = null;
                    foreach (IDeviceDescription matchingDevdesc in matchingDevdescs)
                    {
                        uint moduleIdentNr = GetIdentNr(matchingDevdesc);
                        if (moduleIdentNr == scanInfo.IdentNr)
                        {
                            // The strict less-than keeps the earlier candidate when two versions
                            // compare equal.
                            if (dd == null || string.Compare(dd.DeviceIdentification.Version, matchingDevdesc.DeviceIdentification.Version) < 0)
                            {
                                dd = matchingDevdesc;
                            }
                        }
                    }
                    return dd;
                }
                else
                {
                    return null;
                }
            }
            else
            {
                IDeviceDescription dd4 = null;
                IDeviceIdentification devID = null;
                foreach (IDeviceDescription matchingDevdesc in matchingDevdescs)
                {
                    if (devID == null || string.Compare(devID.Version, matchingDevdesc.DeviceIdentification.Version) < 0)
                    {
                        devID = matchingDevdesc.DeviceIdentification;
                        dd4 = matchingDevdesc;
                    }
                }
                return dd4;
            }
        }

        /// <summary>
        /// Returns the ModuleIdentNumber from the first slave-type connector whose parameter set
        /// holds the module-parameter struct, or 0 when no connector does.
        /// </summary>
        internal static uint GetIdentNr(IDeviceDescription dev)
        {
            foreach (IConnector conn in dev.Connectors)
            {
                if (conn.ModuleType == SlaveModuleType)
                {
                    ParameterSetAdapter parSetAdapter = new ParameterSetAdapter(conn.HostParameterSet as IParameterSet2);
                    StructParameter capRoot = parSetAdapter.ReadStruct(Parameters.ModuleParameters.Id);
                    if (capRoot.Exists)
                    {
                        uint ident = (uint)capRoot.ReadNumber<uint>("ModuleIdentNumber");
                        return ident;
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// The ID comparison is case-insensitive and matches by prefix, so every variant whose ID
        /// begins with the vendor and product part is included. The list is empty when the
        /// repository has none.
        /// </summary>
        internal static List<IDeviceDescription> GetMatchingDevdescs(int iVendorID, int iProductID)
        {
            IDeviceDescription desc = null;
            IDeviceCollection collection = APEnvironment.DeviceRepository.GetAllDevices();
            List<IDeviceDescription> matchingDesc = new List<IDeviceDescription>();
            string searchDeviceID = DevicePNIOScanFactory.CreateDeviceID(iVendorID, iProductID).ToUpperInvariant();
            foreach (IDeviceDescription dsc in collection)
            {
                if (dsc.DeviceIdentification.Id.ToUpperInvariant().StartsWith(searchDeviceID) && dsc.DeviceIdentification.Type == SlaveModuleType)
                {
                    desc = dsc;
                    matchingDesc.Add(desc);
                }
            }
            return matchingDesc;
        }

        /// <summary>
        /// Splits at the first two underscores. Example: "A_B_C_D" gives vendorID "A", deviceID "B"
        /// and dapItemID "C_D". Returns false when the first underscore is missing or at position
        /// 0, or when no second one follows; in that last case vendorID has already been written.
        /// </summary>
        internal static bool SplitDevdescID(string devdescID, ref string vendorID, ref string deviceID, ref string dapItemID)
        {
            // Profinet_0xVVVV_0xDDDD_DAP-ID
            int cut = devdescID.IndexOf('_');
            if (cut > 0)
            {
                vendorID = devdescID.Substring(0, cut);
                int end = devdescID.IndexOf('_', cut + 1);
                if (end > 0)
                {
                    deviceID = devdescID.Substring(cut + 1, end - cut - 1);
                    dapItemID = devdescID.Substring(end + 1);

                    return true;
                }
            }
            return false;
        }

        public bool HideUsedSlaves
        {
            // Setting this re-filters the last scan result and redisplays it at once, with no new
            // scan.
            set
            {
                this.hideUsedSlaves = value;
                List<PNScanInfo> slaveList = scannedSlaves.FindAll(this.Match);
                scanDialog.DisplaySlaves(slaveList);
            }
            get
            {
                return hideUsedSlaves;
            }
        }

        /// <summary>
        /// An entry passes only if its product and vendor IDs equal those given to Init. With
        /// HideUsedSlaves on, its station name must also differ from every existing slave's station
        /// name, ignoring case; for example, "Dev-1" counts as used when a slave has "dev-1".
        /// </summary>
        private bool Match(PNScanInfo match)
        {
            bool b = match.iProductID == deviceID && match.iVendorId == vendorID;
            if (b)
            {
                if (HideUsedSlaves)
                {
                    SlaveConfig existing = existingSlaves.Find(delegate(SlaveConfig slaveConfig)
                    {
                        return String.Equals(match.StationName, slaveConfig.slaveCom.StationName, StringComparison.InvariantCultureIgnoreCase);
                    });
                    return existing == null;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Must run before Scan, CopyToProject or CheckIPConfig, since these read masterConfig or
        /// the stored IDs.
        /// </summary>
        internal void Init(PELTELOR.ElreVia.DeviceObject.IDeviceManagerInfo slaveInfo, uint deviceID, uint vendorID)
        {
            this.slaveInfo = slaveInfo;
            this.deviceID = deviceID;
            this.vendorID = vendorID;
            this.ReloadExistingSlaves();

            ConfigController ctrl = APEnvironment.ConfigController;
            ConfigManager cfgMgr = ctrl.ConfigManager;
            this.masterConfig = cfgMgr.LoadMasterConfig(this.masterInfo);
        }

        internal MasterConfig MasterConfig
        {
            get { return masterConfig; }
            private set { masterConfig = value; }
        }

        internal bool CopyToProject()
        {
            bool b = selectedNodes != null && selectedNodes.Count == 1;
            if (b)
            {
                PNScanInfo scanInfo = selectedNodes[0];

                uint masterIp = IPTool.ConvertIPBytes(masterConfig.IPAddress);
                uint masterMask = IPTool.ConvertIPBytes(masterConfig.DefaultSlaveSubnetMask);
                uint masterNet = masterIp & masterMask;
                uint slaveIp = IPTool.ConvertIPBytes(scanInfo.IPAddress);
                uint slaveMask = IPTool.ConvertIPBytes(scanInfo.SubnetMask);
                uint slaveNet = slaveIp & slaveMask;
                if (masterNet != slaveNet)
                {
                    APEnvironment.MessageService.Error(ScanRes.ErrorSubnetMismatch,
                                         "ScanDialog.ErrorSubnetMismatch");
                    return false;
                }

                this.UpdateSlave(this.slaveInfo.ProjectHandle, this.slaveInfo.ObjectGuid, scanInfo);

                return true;
            }
            return false;
        }

        /// <summary>
        /// Same network test as CopyToProject but without a message. It also fails for a device
        /// whose address converts to 0.
        /// </summary>
        internal bool CheckIPConfig(PNScanInfo scanInfo)
        {
            uint masterIp = IPTool.ConvertIPBytes(masterConfig.IPAddress);
            uint masterMask = IPTool.ConvertIPBytes(masterConfig.DefaultSlaveSubnetMask);
            uint masterNet = masterIp & masterMask;
            uint slaveIp = IPTool.ConvertIPBytes(scanInfo.IPAddress);
            uint slaveMask = IPTool.ConvertIPBytes(scanInfo.SubnetMask);
            uint slaveNet = slaveIp & slaveMask;

            return slaveIp != 0 && masterNet == slaveNet;
        }

        /// <summary>
        /// First switches the project slave to the scanned device's description, then lets the
        /// config manager set its identification from the scan data. scanInfo.Devdesc must not be
        /// null.
        /// </summary>
        internal void UpdateSlave(int projectHandle, Guid guid, PNScanInfo scanInfo)
        {
            UpdateManager2.UpdateDevdesc(projectHandle, guid, scanInfo.Devdesc.DeviceIdentification);

            ConfigController ctrl = APEnvironment.ConfigController;
            ConfigManager cfgMgr = ctrl.ConfigManager;
            cfgMgr.InitSlaveIdentification(projectHandle, guid, scanInfo);
        }
    }
}
