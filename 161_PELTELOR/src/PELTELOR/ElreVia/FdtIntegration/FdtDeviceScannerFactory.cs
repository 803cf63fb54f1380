/*
 * Lets the user scan an FDT communication channel for attached devices and turns the scan results
 * into scanner device items matched against the device repository. ScanForDevices shows an options
 * dialog, keeps its timeout and address range for the next call, and looks up the channel proxy
 * for the root device. DoScanOnExternalCommDtm then starts the scan and pumps the message loop
 * until OnScanFinished sets the finished flag or the timeout passes. OnScanFinished picks a
 * handler by the protocol of the first result, and both handlers add one item per result with a
 * repository match to the list that ScanForDevices returns. Most other interface members return
 * fixed values.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Runtime.InteropServices;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceManagement;
using PELTELOR.ElreVia.Compiler;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceScan;

using OEMFDTContainer.Runtime;
using OEMFDTContainer;
using Fdt.Interfaces;


namespace PELTELOR.ElreVia.FdtIntegration
{
    [TypeGuid("{F65D43DB-CFE2-4384-9DCB-508440B272BF}")]
    public partial class FdtDeviceScannerFactory : IDeviceScannerFactory, IScannerGateway
    {
        #region attributes
        /// <summary>
        /// Set by OnScanFinished and polled by DoScanOnExternalCommDtm; once true, later finish
        /// callbacks are ignored. It is reset when a scan starts.
        /// </summary>
        private bool _bFinished = false;
        /// <summary>
        /// Taken again when a scan starts, so the timeout in DoScanOnExternalCommDtm counts from
        /// the start of that scan.
        /// </summary>
        private DateTime _startTime = System.DateTime.Now;
        /// <summary>
        /// Scan timeout in seconds. It seeds the options dialog and is replaced by the dialog's
        /// value after OK, so the last choice is kept for the next scan.
        /// </summary>
        private int _nTimeoutSecs = 30;
        /// <summary>
        /// Start and end of the address range shown in the options dialog. They stay "0" and "255"
        /// until a dialog is confirmed, and each OK stores the entered values here.
        /// </summary>
        private string _stStartAddr = "0";
        private string _stEndAddr = "255";
        /// <summary>
        /// Delegates passed to the channel proxy; DoScanOnExternalCommDtm adds its handlers to them
        /// with += before each scan.
        /// </summary>
        private DTMScanResultHandler _progressCallback;
        private DTMScanResultHandler _finishedCallback;

        private List<Control> _controlList = new List<Control>();
        /// <summary>
        /// A new list is started before each scan, so results of earlier scans are not returned
        /// again.
        /// </summary>
        private List<ScannerDeviceItem> _deviceItemList = new List<ScannerDeviceItem>();

        #endregion


        #region IDeviceScannerFactory Implementations

        public FdtDeviceScannerFactory()
        {
        }

        /// <summary>
        /// Treats every device type alike: iDeviceType is not read, and both bMatch and the return
        /// value are true only when IsScannableDtm is true.
        /// </summary>
        public bool Enabled(int iDeviceType, out bool bMatch)
        {
            bMatch = false;

            if (IsScannableDtm() )
            {
                bMatch = true;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same test as Enabled without the out value; iDeviceType is ignored here as well.
        /// </summary>
        public bool GetMatch(int iDeviceType)
        {
            if (IsScannableDtm())
            {
                return true;
            }

            return false;
        }


        /// <summary>
        /// Accepts every input, since this scanner defines no additional parameters to validate.
        /// </summary>
        public bool CheckInput(DeviceScanAdditionalParameters Additionalparams, string stData)
        {
            return true;
        }

        /// <summary>
        /// No extra controls or parameters are offered for any device type, so the settings of this
        /// scanner come only from the options dialog in ScanForDevices.
        /// </summary>
        public List<Control> GetAdditionalControls(int iDeviceType)
        {
            return null;
        }

        public List<DeviceScanAdditionalParameters> GetAdditionalParameters(int iDeviceType)
        {
            return null;
        }

        public bool SaveData(List<DeviceScanAdditionalParameters> paramlist, IDeviceObject device, IDeviceObject rootdevice)
        {
            return true;
        }

        public bool FilterData(List<DeviceScanAdditionalParameters> paramlist)
        {
            return true;
        }

        public void DeviceSelectChanged(List<DeviceScanAdditionalParameters> paramlist)
        {
            //nothing to do
        }

        /// <summary>
        /// Identify, nominate and upload actions are not offered; the matching click handlers below
        /// do nothing or return false.
        /// </summary>
        public bool IdentifyButtonAvailable(int iDeviceType)
        {
            return false;
        }

        public bool NominateButtonAvailable(int iDeviceType)
        {
            return false;
        }

        public bool UploadDeviceDescriptionAvailable(int iDeviceType)
        {
            return false;
        }

        /// <summary>
        /// No custom conversion is done here, and bUseDefaultConverter is left as the caller passed
        /// it.
        /// </summary>
        public string ConvertStringFromParameter(int iDeviceType, long lParameterID, IServiceTagReader str, ref bool bUseDefaultConverter)
        {
            return string.Empty;
        }

        public byte[] ConvertParameterToData(int iDeviceType, DeviceScanAdditionalParameters param, ref bool bUseDefaultConverter)
        {
            return null;
        }

        public string GetDeviceType(int iDeviceType, int iVendorID, int iProductID, int iRevision, List<DeviceScanAdditionalParameters> paramlist)
        {
            return string.Empty;
        }

        public IDeviceDescriptionConverterFactory GetConverter()
        {
            return null;
        }

        public bool NominateButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return false;
        }

        public bool IdentifyButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            return false;
        }

        public void UploadButtonClicked(List<DeviceScanAdditionalParameters> paramlist, IDeviceDescription devdesc)
        {
            //nothing to do
        }

        /// <summary>
        /// Blocks until the dialog is closed and, after OK, until the scan finishes or times out,
        /// because DoScanOnExternalCommDtm polls in a loop on the calling thread.
        /// </summary>
        public List<ScannerDeviceItem> ScanForDevices(IDeviceObject rootdevice)
        {
            // Filled with the values of the last confirmed dialog, so a repeated scan starts with
            // the previous timeout and range.
            FdtScanOptionsForm formOptions = new FdtScanOptionsForm();
            formOptions.Initialize(_nTimeoutSecs, _stStartAddr, _stEndAddr);

            string stProtocolID = string.Empty;
            string stChannelID = string.Empty;          
            ICommChannelProxy proxy = null;
            // Set only after a scan was started; the finally block uses it to decide whether an
            // error is logged.
            bool bContinue = false;

            FdtIntegration.Singleton.SuppressPrivateDialogs = true; // avoid the call of private DTM user dialog screens (e.g. address assistant), while uploading manufacturing infos

            try
            {
                // On Cancel nothing is scanned and the stored settings stay unchanged.
                if (DialogResult.OK == formOptions.ShowDialog() )
                {
                    _stStartAddr = formOptions.StartAddress;
                    _stEndAddr = formOptions.EndAddress;
                    _nTimeoutSecs = formOptions.TimeOut;

                    // get the DTM for the comm channel
                    proxy = FdtIntegration.Singleton.GetScannableChannelProxy(rootdevice, out stProtocolID, out stChannelID);
                    // All three values must be present to scan. A null proxy or an empty protocol
                    // or channel ID skips the scan and leads to the error log below.
                    if (proxy != null && stProtocolID != string.Empty && stChannelID != string.Empty)
                    {
                        DoScanOnExternalCommDtm(proxy, stProtocolID, stChannelID, formOptions.UseFullAddressing);
                        bContinue = true;
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Reset here so that dialog suppression ends even when the dialog, the proxy
                // lookup or the scan throws.
                FdtIntegration.Singleton.SuppressPrivateDialogs = false;

                // Reached after Cancel, after a failed channel lookup and after any exception
                // swallowed above, so all three cases log the same error text.
                if (false == bContinue)
                {
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, ToString(), Strings.ErrorFunctionNotSupported);
                }
            }

            // The list is replaced only when a scan starts. When no scan ran in this call, the
            // items of the previous scan are returned; before any scan this is the empty list from
            // the field initializer.
            return _deviceItemList;
        }

        public void IdentifyDevice(IDeviceObject rootdevice, ScannerDeviceItem scandevice, bool bIdentifyOn)
        {
            //nothing to do
        }

        public void NominateDevice(IDeviceObject rootdevice, ScannerDeviceItem scandevice)
        {
            //nothing to do
        }


        #endregion

        #region privat methods


        /// <summary>
        /// Progress callbacks only log an info message; the partial result is not read.
        /// </summary>
        private void OnScanProgress(object sender, string stDtmID, ScanResult scanResult)
        {
            FdtHelper.LogFdtMessage(LogEventTypeEnum.Info, ToString(), Strings.Scanning);
        }

        /// <summary>
        /// Runs when the channel reports the end of the scan. Only the first call has an effect,
        /// and setting the flag also ends the wait loop in DoScanOnExternalCommDtm.
        /// </summary>
        private void OnScanFinished(object sender, string stDtmID, ScanResult scanResult)
        {
            // Keeps a second finish notification from adding the same devices again.
            if (true == _bFinished)
            {
                return;
            }

            _bFinished = true;
            // A null result, or any state other than Success, counts as zero devices. Only a
            // Fdt12xScanResult with a non-empty info array is processed.
            if (scanResult != null && scanResult.ResultState == ScanResult.resultStateEnum.Success)
            {
                if (scanResult is Fdt12xScanResult && ((Fdt12xScanResult)scanResult).ScanIdentificationInfos != null && ((Fdt12xScanResult)scanResult).ScanIdentificationInfos.Length > 0)
                {
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Info, ToString(), Strings.ScanProgress + " " + ((Fdt12xScanResult)scanResult).ScanIdentificationInfos.Length);

                    // The handler is chosen by the ProtocolID of the first info only, compared
                    // case-insensitively with FdtConstants.FDTUUID_OBLERIO767. All infos of the
                    // result then go to that one handler.
                    if (((Fdt12xScanResult)scanResult).ScanIdentificationInfos[0].ProtocolID.Value.ToUpperInvariant() == FdtConstants.FDTUUID_OBLERIO767.ToString().ToUpperInvariant())
                    {
                        HandleOblerioScanIdentInfos(((Fdt12xScanResult)scanResult).ScanIdentificationInfos);
                    }
                    else
                    {
                        HandleGenericScanIdentInfos(((Fdt12xScanResult)scanResult).ScanIdentificationInfos);
                    }
                }
                else
                {
                    FdtHelper.LogFdtMessage(LogEventTypeEnum.Info, ToString(), Strings.ScanProgress + " 0");
                }
            }
            else
            {
                FdtHelper.LogFdtMessage(LogEventTypeEnum.Info, ToString(), Strings.ScanProgress + " 0");
            }
        }

        /// <summary>
        /// Matches each scanned info to repository descriptions whose Id, with the last "_" and the
        /// text after it removed, equals the info's IdType. Of the matches, the one with the
        /// highest version becomes the item.
        /// </summary>
        private void HandleGenericScanIdentInfos(ScanIdentificationInfo[] scanIdentificationInfos)
        {
            PELTELOR.ElreVia.DeviceObject.IDeviceCollection repodevices = APEnvironment.DeviceRepository.GetAllDevices();
            int position = 0;

            // try to find corresponding device in repository
            foreach (ScanIdentificationInfo info in scanIdentificationInfos)
            {
                // determine the latest device version from the repository
                IDeviceDescription repodevice = null;
                Version repoVersion = new Version("0.0.0.0");
                Version scanVersion = new Version("0.0.0.0");
                foreach (IDeviceDescription desc in repodevices)
                {
                    // For an Id such as "ABC_3" the position is 3 and the prefix "ABC" is
                    // compared. An Id without "_", or one starting with it, gives -1 or 0 and is
                    // skipped.
                    position = desc.DeviceIdentification.Id.LastIndexOf("_");
                    if (position > 0 && desc.DeviceIdentification.Id.Substring(0, position).Equals(info.IdType.Value))
                    {
                        scanVersion = new Version(desc.DeviceIdentification.Version);
                        if (repoVersion < scanVersion)
                        {
                            repodevice = desc;
                            repoVersion = scanVersion;
                        }
                    }
                }

                // if device found, add it to list to display
                if (repodevice != null)
                {
                    // Infos without a repository match are dropped, so the returned list can hold
                    // fewer items than the scan found.
                    ScannerDeviceItem newitem = new ScannerDeviceItem();
                    newitem.iDeviceType = repodevice.DeviceIdentification.Type;
                    newitem.DeviceType = repodevice.DeviceIdentification.Id;

                    // add bus address parameter
                    if (info.BusAddress != null)
                    {
                        // The bus address becomes an extra column (index 2) of the item. When the
                        // scan gave no address, the item has no additional parameters.
                        DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
                        param.nColumnIndex = 2;
                        param.stColumnName = Strings.BusAddressString_Generic;
                        param.wType = 16;
                        param.factory = this;
                        param.stValue = info.BusAddress;

                        newitem.AdditionalParams.Add(param);
                    }

                    _deviceItemList.Add(newitem);
                }
            }
        }


        /// <summary>
        /// Uses the same repository lookup as the generic handler, but compares the info's IdType
        /// with the description's order number instead of an Id prefix.
        /// </summary>
        private void HandleOblerioScanIdentInfos(ScanIdentificationInfo[] scanIdentificationInfos)
        {
            PELTELOR.ElreVia.DeviceObject.IDeviceCollection repodevices = APEnvironment.DeviceRepository.GetAllDevices();

            // try to find corresponding device in repository
            foreach (ScanIdentificationInfo info in scanIdentificationInfos)
            {
                // determine the latest device version from the repository
                IDeviceDescription repodevice = null;
                Version repoVersion = new Version("0.0.0.0");
                Version scanVersion = new Version("0.0.0.0");
                foreach (IDeviceDescription desc in repodevices)
                {
                    if (desc.DeviceInfo.OrderNumber.Equals(info.IdType.Value) )
                    {
                        scanVersion = new Version(desc.DeviceIdentification.Version);
                        if (repoVersion < scanVersion)
                        {
                            repodevice = desc;
                            repoVersion = scanVersion;
                        }
                    }
                }

                // if device found, add it to list to display
                if (repodevice != null)
                {
                    // If the Id is too short or not hex, Substring or Convert throws. That device
                    // is then logged by name and skipped, and the remaining infos are still
                    // handled.
                    try
                    {
                        ScannerDeviceItem newitem = new ScannerDeviceItem();
                        newitem.iDeviceType = repodevice.DeviceIdentification.Type;
                        // Vendor and product IDs are read as hex from fixed positions of the Id,
                        // skipping the character at index 4. For "01A2_00F3" the vendor is 0x01A2
                        // = 418 and the product is 0x00F3 = 243.
                        newitem.iVendorId = Convert.ToInt32(repodevice.DeviceIdentification.Id.Substring(0, 4), 16);
                        newitem.iProductID = Convert.ToInt32(repodevice.DeviceIdentification.Id.Substring(5, 4), 16);
                        newitem.DeviceType = repodevice.DeviceIdentification.Id;

                        // add bus address parameter
                        DeviceScanAdditionalParameters param = new DeviceScanAdditionalParameters();
                        param.nColumnIndex = 2;
                        param.stColumnName = Strings.BusAddressString_Generic;
                        param.wType = 16;
                        param.factory = this;
                        // Unlike the generic handler, this one adds the bus address parameter even
                        // when BusAddress is null.
                        param.stValue = info.BusAddress;

                        newitem.AdditionalParams.Add(param);

                        _deviceItemList.Add(newitem);
                    }
                    catch
                    {
                        FdtHelper.LogFdtMessage(LogEventTypeEnum.Error, 
                            ToString(), Strings.ErrorConvertingScanInfo + " " + repodevice.DeviceInfo.Name);
                    }
                }
            }
        }


        /// <summary>
        /// Compares two version strings by value. "1.0" matches "1.0" but not "1.0.0", since
        /// Version keeps missing parts as -1. A string that cannot be parsed yields false instead
        /// of an exception.
        /// </summary>
        private bool VersionMatches(string stRepoVersion, string stScanVersion)
        {
            try
            {
                Version repo = new Version(stRepoVersion);
                Version scan = new Version(stScanVersion);
                if (repo.Equals(scan))
                {
                    return true;
                }
            }
            catch
            {
            }

            return false;
        }


        /// <summary>
        /// Starts the scan on the channel proxy and waits for it on the calling thread; the items
        /// reach _deviceItemList through OnScanFinished.
        /// </summary>
        private void DoScanOnExternalCommDtm(ICommChannelProxy proxy, string stProtocolID, string stChannelID, bool bUseFullAddressing)
        {
            // The TimeSpan arguments are days, hours, minutes and seconds, so the default of 30
            // gives a 30-second limit.
            TimeSpan timeOut = new TimeSpan(0, 0, 0, _nTimeoutSecs);
            string[] stParam1 = new string[1] { _stStartAddr };
            string[] stParam2 = new string[1] { _stEndAddr };
            Fdt.Communication.ScanRequest request = null;

            _progressCallback += new DTMScanResultHandler(OnScanProgress);
            _finishedCallback += new DTMScanResultHandler(OnScanFinished);

            // Full addressing selects ScanMode.Up, otherwise ScanMode.Down. The protocol string
            // must be a valid GUID, or the Guid constructor throws and ScanForDevices catches the
            // exception.
            if (true == bUseFullAddressing)
            {
                request = new Fdt.Communication.ScanRequest(new Guid(stProtocolID), Fdt.Communication.ScanMode.Up);
            }
            else
            {
                request = new Fdt.Communication.ScanRequest(new Guid(stProtocolID), Fdt.Communication.ScanMode.Down);
            }

            // State is reset right before Scan is called, so a finish callback raised during Scan
            // itself is neither lost nor undone.
            _deviceItemList = new List<ScannerDeviceItem>();
            _bFinished = false;
            _startTime = System.DateTime.Now;
            proxy.Scan(request, _progressCallback, _finishedCallback);

            // Application.DoEvents keeps the message loop running so that callbacks delivered
            // through it can arrive. When the timeout passes the loop just ends, and whatever
            // items were gathered so far, possibly none, are returned.
            while (false == _bFinished)
            {
                if (System.DateTime.Now - _startTime >= timeOut)
                {
                    break;
                }
                Application.DoEvents();
            }
        }


        /// <summary>
        /// Returns true only when exactly one node is selected in the primary project, it is a
        /// device object, and its "scan-factory-guid" attribute names this factory. The GUID in the
        /// check is the one in this class's TypeGuid attribute, without braces and compared
        /// case-insensitively.
        /// </summary>
        private bool IsScannablePlc()
        {
            // this device scanner supports only PLCs as root element  == required for comm configuration
            // PLCs can be identified by their device type: IO or CPU
            // comm configuration via .Net DTM must be supported

            IProject project = APEnvironment.Engine.Projects.PrimaryProject;
            if (project == null)
            {
                return false;
            }

            ISVNode[] nodes = project.SelectedSVNodes;
            if (nodes == null || nodes.Length == 0)
            {
                return false;
            }

            // currently only a single node is accepted
            if (nodes.Length > 1)
            {
                return false;
            }

            // check the selected object
            IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(nodes[0].ProjectHandle, nodes[0].ObjectGuid);
            if ((stub != null) && (typeof(IDeviceObject2).IsAssignableFrom(stub.ObjectType)))
            {
                IMetaObject obj = APEnvironment.ObjectMgr.GetObjectToRead(nodes[0].ProjectHandle, nodes[0].ObjectGuid);

                if (obj != null)
                {
                    // get the device
                    IDeviceObject device = (IDeviceObject)(IDeviceObject2)obj.Object;
                    string stFactoryGuid = device.Attributes["scan-factory-guid"];
                    if ((null != stFactoryGuid) && (stFactoryGuid.ToUpperInvariant().Equals("F65D43DB-CFE2-4384-9DCB-508440B272BF") ) )
                    {
                        return true;
                    }
                }
            }

            return false;
        }


        #endregion
    }
}
