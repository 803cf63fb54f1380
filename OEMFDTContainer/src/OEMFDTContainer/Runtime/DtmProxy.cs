// Missing vendor code (FDT container runtime), written for this build with only the members the callers use; not the vendor library.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using Dtm.StandIn;
using Fdt;
using Fdt.Dtm;
using Fdt.Dtm.Functions;
using Fdt.Dtm.Reporting;
using OEMFDTContainer.Runtime.Callbacks;
using OEMFDTContainer.Runtime.Exceptions;

namespace OEMFDTContainer.Runtime
{
    /// <summary>
    /// A handle on an instantiated DTM (of an FDT 1.2 DTM). Transfers run to their end before the call returns; their end
    /// is reported through the DTM list's events. Disposing the handle does not release the DTM.
    /// </summary>
    internal class DtmProxy : IFDT12xDTMProxy
    {
        readonly DtmListItem _item;
        bool _bDisposed;

        public DtmProxy(DtmListItem item)
        {
            _item = item;
        }

        StandInDtm Dtm
        {
            get
            {
                if (_bDisposed)
                    throw new ObjectDisposedException("DtmProxy");
                if (_item.Instance == null)
                    throw new InvalidOperationException("The DTM '" + _item.DTMTypeInfo.Name + "' is no longer instantiated.");
                return _item.Instance;
            }
        }

        RuntimeFrame Frame
        {
            get { return _item.Project.Frame; }
        }

        public void Dispose()
        {
            _bDisposed = true;
        }

        public string DTMID
        {
            get { return _item.DTMID; }
        }

        public string TAG
        {
            get { return _item.Tag; }
            set { _item.Tag = value; }
        }

        public TypeInfoProvider DTMDeviceTypeInfo
        {
            get { return _item.DTMTypeInfo; }
        }

        public DTMStateEnum DTMState
        {
            get { return _item.DTMState; }
        }

        public bool IsOnline
        {
            get { return Dtm.IsOnline; }
        }

        public bool IsBusy
        {
            get { return _item.IsBusy; }
        }

        /// <summary>A communication DTM has no parameters to transfer; the others upload and download.</summary>
        public SupportedTransfer SupportedOnlineTransfer
        {
            get { return Dtm.IsCommunicationDtm ? SupportedTransfer.uploadDownloadNotSupported : SupportedTransfer.stUploadAndDownload; }
        }

        void RaiseState(CommunicationError error)
        {
            _item.Events.RaiseStateChanged(_item.Project.DtmList, DTMID, _item.DTMState, error);
        }

        /// <summary>
        /// Goes online through the channel the DTM sits below (its protocol: that of the parent's channel, or for a channel of
        /// the environment the DTM's own first protocol). Throws when the DTM is not in the topology or no device answers.
        /// </summary>
        public void GoOnline(ConnectMode mode)
        {
            StandInDtm dtm = Dtm;
            if (dtm.IsOnline)
                return;
            Guid? protocol = null;
            if (!dtm.IsCommunicationDtm)
            {
                protocol = _item.Project.TopologyImpl.ParentProtocol(DTMID);
                if (protocol == null)
                    throw new InvalidOperationException("The DTM '" + _item.DTMTypeInfo.Name + "' is not connected to a communication channel.");
            }
            try
            {
                dtm.GoOnline(protocol);
            }
            catch (InvalidOperationException e)
            {
                _item.Events.RaiseError(_item.Project.DtmList, DTMID, e.Message);
                RaiseState(CommunicationError.ConnectionFailed);
                throw;
            }
            RaiseState(CommunicationError.None);
        }

        public void GoOffline(bool bForce)
        {
            StandInDtm dtm = Dtm;
            if (_item.IsBusy && !bForce)
                throw new DTMOfflineRequestException("The DTM '" + _item.DTMTypeInfo.Name + "' is busy and does not go offline.");
            if (!dtm.IsOnline)
                return;
            dtm.GoOffline();
            _item.IsBusy = false;
            RaiseState(CommunicationError.None);
        }

        /// <summary>
        /// A transfer needs the device: a DTM that is offline goes online for it (with its channel), and stays online
        /// afterwards (the caller takes it offline). A communication DTM has no parameters to transfer.
        /// </summary>
        void CheckTransfer()
        {
            if (Dtm.IsCommunicationDtm)
                throw new DTMFunctionNotSupportedException("A communication DTM has no parameters to transfer.");
            if (!Dtm.IsOnline)
                GoOnline(ConnectMode.cmParameterization);
        }

        public void UploadParameters()
        {
            CheckTransfer();
            bool bSuccess = true;
            _item.IsBusy = true;
            try
            {
                _item.Events.RaiseProgress(_item.Project.DtmList, DTMID, 0, string.Empty, true);
                Dtm.Upload();
                _item.Events.RaiseProgress(_item.Project.DtmList, DTMID, 100, string.Empty, true);
            }
            catch (InvalidOperationException e)
            {
                bSuccess = false;
                _item.Events.RaiseError(_item.Project.DtmList, DTMID, e.Message);
            }
            finally
            {
                _item.IsBusy = false;
            }
            if (bSuccess)
            {
                _item.Save();
                _item.Events.RaiseParameterChanged(_item.Project.DtmList, DTMID);
            }
            _item.Events.RaiseUploadFinished(_item.Project.DtmList, DTMID, bSuccess);
        }

        public void DownloadParameters()
        {
            CheckTransfer();
            bool bSuccess = true;
            _item.IsBusy = true;
            try
            {
                _item.Events.RaiseProgress(_item.Project.DtmList, DTMID, 0, string.Empty, true);
                Dtm.Download();
                _item.Events.RaiseProgress(_item.Project.DtmList, DTMID, 100, string.Empty, true);
            }
            catch (InvalidOperationException e)
            {
                bSuccess = false;
                _item.Events.RaiseError(_item.Project.DtmList, DTMID, e.Message);
            }
            finally
            {
                _item.IsBusy = false;
            }
            _item.Events.RaiseDownloadFinished(_item.Project.DtmList, DTMID, bSuccess);
        }

        /// <summary>Transfers run to their end before their call returns, so there is never one to cancel.</summary>
        public bool CancelOperation()
        {
            return false;
        }

        public void Save()
        {
            if (_bDisposed)
                throw new ObjectDisposedException("DtmProxy");
            _item.Save();
        }

        /// <summary>The functions of the device type: those with a user interface, the others, and the documents.</summary>
        public DTMFunctionList DTMFunctions
        {
            get
            {
                List<FunctionItem> items = new List<FunctionItem>();
                string stFolder = Path.GetDirectoryName(Dtm.Setup.FilePath);
                foreach (DtmFunctionSetup function in Dtm.DeviceType.Functions)
                {
                    if (function.DocumentPath != null)
                    {
                        string stPath = Path.IsPathRooted(function.DocumentPath) ? function.DocumentPath : Path.Combine(stFolder, function.DocumentPath);
                        items.Add(new DocumentFunction { Label = function.Label, Document = new DocumentReference(new Uri(stPath)) });
                        continue;
                    }
                    ExecutableFunction executable = function.HasUi ? new UiFunction() : new ExecutableFunction();
                    executable.FunctionId = function.Id;
                    executable.Label = function.Label;
                    executable.Descriptor = function.Label;
                    Fdt.ApplicationId applicationId;
                    if (!string.IsNullOrEmpty(function.Application) && Enum.TryParse(function.Application, true, out applicationId))
                        executable.ApplicationId = applicationId;
                    items.Add(executable);
                }
                return new DTMFunctionList(items);
            }
        }

        /// <summary>The stand-in DTMs make no reports.</summary>
        public ReportList AvailableReports
        {
            get { return new ReportList(new List<ReportItem>()); }
        }

        public string DefaultFunctionId
        {
            get
            {
                DtmFunctionSetup function = Dtm.DeviceType.Functions.FirstOrDefault(f => f.IsDefault);
                return function == null ? string.Empty : function.Id.ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Runs the function: a function with a user interface opens it in a window of the environment (the DTM's parameter
        /// table); another one ends at once. Its end is reported through the list's events.
        /// </summary>
        public void ExecuteFunction(ExecutableFunction function)
        {
            if (function == null)
                throw new ArgumentNullException("function");
            DtmFunctionSetup setup = Dtm.DeviceType.Functions.FirstOrDefault(f => f.Id == function.FunctionId && f.DocumentPath == null);
            if (setup == null)
                throw new DTMFunctionNotSupportedException("The DTM has no function " + function.FunctionId + ".");
            string stFunctionId = function.FunctionId.ToString(CultureInfo.InvariantCulture);
            if (setup.HasUi)
            {
                IEnvironmentGui gui = Frame.Environment.EnvironmentGui;
                IEnvironmentWindow window = gui == null ? null : gui.OpenWindow(DTMID, function.Label, stFunctionId, setup.IsDefault, false, false, true, new WindowCallback(this));
                if (window == null)
                {
                    _item.Events.RaiseFunctionFinished(_item.Project.DtmList, DTMID, stFunctionId, false, new FunctionResult());
                    return;
                }
                window.AddWinFormsControl(new StandInDtmControl(Dtm));
                Windows.Add(window);
                return;
            }
            _item.Events.RaiseFunctionFinished(_item.Project.DtmList, DTMID, stFunctionId, true, new FunctionResult());
        }

        List<IEnvironmentWindow> Windows
        {
            get { return _item.Project.TopologyImpl.WindowsOf(DTMID); }
        }

        public bool IsGUIOpened
        {
            get { return Windows.Count > 0; }
        }

        public void CloseAllGUIs()
        {
            foreach (IEnvironmentWindow window in Windows.ToArray())
                window.CloseWindow();
            Windows.Clear();
        }

        public bool HasCommChannels
        {
            get { return Dtm.DeviceType.Channels.Count > 0; }
        }

        public ICommChannelProxyList CommChannels
        {
            get { return new CommChannelProxyList(Dtm.DeviceType.Channels.Select(c => (ICommChannelProxy)new CommChannelProxy(this, c)).ToList()); }
        }

        public object FDTDTM
        {
            get { return Dtm; }
        }

        public BusAddressCollection BusAddress
        {
            get
            {
                XmlDocument doc = new XmlDocument();
                XmlElement bus = doc.CreateElement("MasterSlaveBus");
                bus.SetAttribute("busAddress", Dtm.BusAddress);
                doc.AppendChild(bus);
                return new BusAddressCollection(new List<BusAddress> { new BusAddress(doc.OuterXml) { BusAddressString = Dtm.BusAddress } });
            }
        }

        /// <summary>Takes the address (its text, else the busAddress attribute of its bus information); only checks it when asked.</summary>
        public void SetBusAddress(bool bValidateOnly, BusAddress busAddress)
        {
            if (busAddress == null)
                throw new ArgumentNullException("busAddress");
            string stAddress = busAddress.BusAddressString;
            if (string.IsNullOrEmpty(stAddress))
            {
                XmlDocument doc = new XmlDocument { XmlResolver = null };
                doc.LoadXml(busAddress.BusInformationXml);
                stAddress = doc.DocumentElement.GetAttribute("busAddress");
            }
            if (string.IsNullOrEmpty(stAddress))
                throw new ArgumentException("The bus address is empty.", "busAddress");
            if (!bValidateOnly)
                Dtm.BusAddress = stAddress;
        }

        /// <summary>The stand-in DTMs have no process channels.</summary>
        public bool HasProcessChannels
        {
            get { return false; }
        }

        public IProcessChannelProxyList ProcessChannels
        {
            get { return new ProcessChannelProxyList(); }
        }

        /// <summary>The stand-in DTMs keep no instance data: an empty selection list.</summary>
        public FDTXmlDocument DTMInstanceDataList
        {
            get { return new FDTXmlDocument("<FDT><DtmItemSelectionList/></FDT>"); }
        }

        public FDTXmlDocument ReadDTMInstanceData(DTMItemSelectionListXml selection)
        {
            return new FDTXmlDocument("<FDT><DtmItemList/></FDT>");
        }

        public FDTXmlDocument WriteDTMInstanceData(DTMItemListXml items)
        {
            return new FDTXmlDocument("<FDT><DtmItemList/></FDT>");
        }

        public string GetReport(string reportId, Uri directory)
        {
            throw new DTMFunctionNotSupportedException("The DTM makes no reports.");
        }

        public string GetReport(int functionId, Uri directory, string xslStyleSheet)
        {
            throw new DTMFunctionNotSupportedException("The DTM makes no reports.");
        }

        /// <summary>The DTM's side of a window it opened: it closes its content when asked.</summary>
        class WindowCallback : IEnvironmentWindowCallback
        {
            readonly DtmProxy _proxy;

            public WindowCallback(DtmProxy proxy)
            {
                _proxy = proxy;
            }

            public bool CloseRequest(bool bForce)
            {
                _proxy._item.Save();
                return true;
            }
        }
    }
}
