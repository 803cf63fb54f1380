/*
 * View model behind the PLC ID fields and the online device browser. Picking a device in the
 * browser runs OnOnlineDeviceChanged on the UI dispatcher. That handler resolves the selection to
 * an online device through the PLC ID service and asks whether an ID exists; only then does it
 * store OnlineDevice and raise DataChanged. UpdateId and VerifyCurrentId then send set or clear
 * commands to that stored device, and any code other than ErrorCode.Unknown is turned into a
 * FailedMsgType by OR-ing it with FunProcessed. The constructor taking an existing online device
 * creates no browser and starts in Verify view with the ID marked as existing.
 */
using System;
using System.Windows;
using PelreLin.FenlaRex.ControlLib;
using PELTELOR.ElreVia.Core.Online;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Service;
using PelreLin.FenlaRex.Core.Interface.ShellCmds;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.Core.ShellCmds;
using PelreLin.FenlaRex.Core.Interface.CustomizedOnlineService;
using PelreLin.FenlaRex.Core.CustomizedOnlineService;
using PELTELOR.ElreVia.DeviceObject;
using GalaSoft.MvvmLight.Threading;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel
{
    public class PLCIdSetVm : SetIdVm
    {
        private ICustomizedOnlineService _customizedOnlineService;
        private OnlineDeviceBrowserVM _onlineDeviceBrowserVM;
        private bool _isClosing;
        private Window _owner;
        private IOnlineManager14 _onlineMgr;
        /// <summary>
        /// Backs IsIdExist. The existence check sets it, and the verify constructor forces it to
        /// true.
        /// </summary>
        protected bool _isPLCIdExist;

        protected PLCIdSetVm() : base(SetIdType.PLCId, SetIdType.PLCId)
        {

        }

        /// <summary>
        /// Always registers as a PLC ID view model; viewType picks the layout, and IsSetNewId is
        /// true only when viewType is PLCId.
        /// </summary>
        public PLCIdSetVm(SetIdType viewType, bool filterApplied) : base(SetIdType.PLCId, viewType)
        {
            Initialize(filterApplied);
        }

        /// <summary>
        /// After the normal setup, the device object goes to the online service only when that
        /// service also implements ISetControllerObjToOnlineService.
        /// </summary>
        public PLCIdSetVm(SetIdType viewType, IDeviceObject5 deviceObject5, bool filterApplied) : this(viewType, filterApplied)
        {
            DeviceObject = deviceObject5;
            var srvc = _customizedOnlineService as ISetControllerObjToOnlineService;
            if (srvc != null && DeviceObject != null)
            {
                srvc.SetDeviceObject(DeviceObject);
            }
        }

        public PLCIdSetVm(IOnlineDevice22 onlineDevice) : base(SetIdType.PLCId, SetIdType.Verify)
        {
            OnlineDevice = onlineDevice;
            _isPLCIdExist = true; //Confirmed it's exist.
        }

        /// <summary>
        /// Reads OnlineMgr once and caches it, so an override of OnlineMgr is consulted only on
        /// first use.
        /// </summary>
        private IOnlineManager14 OnlineManager
        {
            get
            {
                if (_onlineMgr == null)
                {
                    _onlineMgr = OnlineMgr;
                }
                return _onlineMgr;
            }
        }

        public OnlineDeviceBrowserVM OnlineDeviceBrowserVM
        {
            get { return _onlineDeviceBrowserVM; }
        }

        public override bool IsIdExist
        {
            get
            {
                return _isPLCIdExist;
            }
        }

       public override string CurrentIdLabel
        {
            get
            {
                return Resources.Resource.CURRENT_PLC_ID_LABEL;
            }
        }

        public override string NewIdLabel
        {
            get
            {
                return Resources.Resource.NEW_PLC_ID_LABEL;
            }
        }

        public override string ConfirmIdLabel
        {
            get
            {
                return Resources.Resource.CONFIRM_PLC_ID_LABEL;
            }
        }

        /// <summary>
        /// In a ProjectId view, an existing ID with no current ID typed blocks the update;
        /// otherwise a selected device is enough. Other views use the base length and match rules.
        /// </summary>
        public override bool CanUpdateId
        {
            get
            {
                if (ViewType.Equals(SetIdType.ProjectId))
                {
                    if (IsIdExist && CurrentId.Length == 0)
                    {
                        return false;
                    }
                    return SelectedOnlineDevice != null;
                }
                else
                {
                    return base.CanUpdateId;
                }
            }
        }

        public virtual IOnlineDevicePath SelectedOnlineDevice
        {
            get
            {
                return OnlineDeviceBrowserVM.SelectedOnlineDevice;
            }
        }

        protected IOnlineDevice OnlineDevice { get; set; }

        /// <summary>
        /// Returns null on success. A non-empty ID is written and null or empty clears it, with
        /// CurrentId passed along in both cases. A mode mismatch exception maps to ModeSwitching,
        /// and any other PLCIdException is rethrown to the dialog.
        /// </summary>
        public FailedMsgType? UpdateId(string newId)
        {
            try
            {
                int code = 0;
                if (newId != null && newId.Length > 0)
                {
                    code = Service.SetPLCId(OnlineDevice, newId, CurrentId);
                }
                else
                {
                    code = Service.ClearPLCId(OnlineDevice, CurrentId);
                }
                if (code != (int)ErrorCode.Unknown)
                {
                    return (FailedMsgType)((int)FailedMsgType.FunProcessed | code);
                }

                return null;
            }catch(PLCIdException ex)
            {
                if(ex.Error.Equals(ErrorCode.ConnectedDeviceIDMismatchModeSelected))
                {
                    return FailedMsgType.ModeSwitching;
                }
                throw;
            }
        }

        /// <summary>
        /// Setting IsIdle also enables or disables device selection in the browser, so no other
        /// device can be picked while a check runs.
        /// </summary>
        public virtual bool IsIdle
        {
            get
            {
                return _isIdle;
            }
            set
            {
                Set(ref _isIdle, value);
                OnlineDeviceBrowserVM.IsOnlineDeviceSelectEnable = value;
                RaisePropertyChanged("IsIdle");
            }
        }

        bool _isIdle = true;

        public virtual IPLCIdService Service
        {
            get
            {
                return PLCIdService.Instance;
            }
        }

        protected void Initialize(bool filterApplied)
        {
            // The online service is created first because the browser view model is built around
            // it and subscribes OnOnlineDeviceChanged.
            _customizedOnlineService = GetCustomizedOnlineService(filterApplied);
            _onlineDeviceBrowserVM = GetOnlineDeviceBrowserViewModel(_customizedOnlineService);
        }

        protected virtual OnlineDeviceBrowserVM GetOnlineDeviceBrowserViewModel(ICustomizedOnlineService customizedOnlineService)
        {
            var vm = new OnlineDeviceBrowserVM(customizedOnlineService) { GroupThickness = new Thickness(5) };
            vm.OnlineDeviceChanged += OnOnlineDeviceChanged;
            return vm;
        }

        /// <summary>
        /// Takes the service from APEnvironment and sets its project filter flag from filterApplied
        /// each time it is fetched.
        /// </summary>
        protected virtual ICustomizedOnlineService GetCustomizedOnlineService(bool filterApplied)
        {
            var srvc = APEnvironment.CustomizedOnlineService;
            srvc.SetIsFromProject(filterApplied);

            return srvc;
        }

        protected virtual IOnlineManager14 OnlineMgr
        {
            get
            {
                return APEnvironment.OnlineMgr;
            }
        }

        IDeviceObject5 DeviceObject { get; }

        /// <summary>
        /// The native window handle goes to the online service, and the WPF window is kept as the
        /// owner of error boxes.
        /// </summary>
        internal void SetWindowOwner(Window window)
        {
            _customizedOnlineService?.SetOwnerWindow(new System.Windows.Interop.WindowInteropHelper(window).Handle);
            _owner = window;
        }

        public virtual FailedMsgType? UpdateCurrentIdExist()
        {
            return UpdateCurrentIdExist((IOnlineDevice)null);
        }

        /// <summary>
        /// Uses the given device, or resolves the browser selection when it is null. On a failure
        /// code, the result is reported as not supported when the selected device type is
        /// unsupported or the code is UnSupportedShellCmdOnDI4; any other code is ORed with
        /// FunProcessed. The existence flag is stored and IsIdExist raised only on success.
        /// </summary>
        public virtual FailedMsgType? UpdateCurrentIdExist(IOnlineDevice onlinneDevice)
        {
            var code = Service.IsExist(
                onlinneDevice ?? GetOnlineDevice(),
                out bool exist);

            if(code != (int)ErrorCode.Unknown)
            {
                if(!IsSupported() || code == (int)ErrorCode.UnSupportedShellCmdOnDI4)
                {
                    return FailedMsgType.PLCIdNotSupported;
                }
                return (FailedMsgType)((int)FailedMsgType.FunProcessed | code);
            }

            _isPLCIdExist = exist;
            RaisePropertyChanged("IsIdExist");
            return null;
        }

        /// <summary>
        /// Runs on the UI dispatcher. OnlineDevice is cleared first and only set again after the
        /// existence check succeeds.
        /// </summary>
        internal void OnOnlineDeviceChanged()
        {
            DispatcherHelper.RunAsync(delegate
            {
                try
                {
                    //if the device is null, then means the not listed device so the get id can't be supported
                    IsIdle = false;
                    OnlineDevice = null;
                    var onlinneDevice = GetOnlineDevice();
                    if (onlinneDevice == null)
                    {
                        return;
                    }

                    var ret = UpdateCurrentIdExist(onlinneDevice);
                    if (ret.HasValue)
                    {
                        // A failure message becomes an exception so that the catch below clears
                        // the browser selection and shows the text in a box owned by _owner.
                        throw new PLCIdException(ret.Value);
                    }

                    RaisePropertyChanged("SelectedOnlineDevice");
                    OnlineDevice = onlinneDevice;
                    OnDataChanged();
                }
                catch (PLCIdException ex)
                {
                    //reset the online device selected
                    if (!_isClosing)
                    {
                        // Skipped once Cleanup has run, so no box appears for work that was still
                        // queued.
                        OnlineDeviceBrowserVM.SelectedOnlineDevice = null;
                        var result = MessageBox.Show(
                            _owner,
                            ex.Message,
                            Resources.Resource.PRODUCT_NAME,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error);
                    }
                }
                finally
                {
                    // IsIdle comes back true on every path, including the early return when the
                    // selection cannot be resolved.
                    IsIdle = true;
                }
            });
        }

        /// <summary>
        /// Returns false when the selected device type is not a number; otherwise the service
        /// decides from the type number, id and version.
        /// </summary>
        public bool IsSupported()
        {
            int device;
            if (!int.TryParse(SelectedOnlineDevice.Type, out device))
            {
                return false;
            }

            return Service.IsSupported(device, SelectedOnlineDevice.Id, SelectedOnlineDevice.Version);
        }

        /// <summary>
        /// Verification fails when no device has been resolved and passes when the device has no
        /// ID. Otherwise the ID is cleared using CurrentId, and only a code of zero counts as
        /// verified.
        /// </summary>
        public override bool VerifyCurrentId()
        {
            if (OnlineDevice == null)
            {
                return false;
            }
            if (!IsIdExist)
            {
                return true;
            }
            var code = Service.ClearPLCId(OnlineDevice, CurrentId);
            return !Convert.ToBoolean(code);
        }

        /// <summary>
        /// Returns null when nothing is selected or when the service cannot derive the device
        /// identification or address; a missing service instance throws instead.
        /// </summary>
        private IOnlineDevice GetOnlineDevice()
        {
            var selectedDevice = OnlineDeviceBrowserVM.SelectedOnlineDevice;
            if (selectedDevice == null)
            {
                return null;
            }

            var svc = Service;
            if (svc == null)
            {
                throw new InvalidOperationException("Failed to get PLC ID service instance!!!");
            }
            IDiaDeviceIdentification deviceIdentification;
            if (!svc.TryGetDeviceId(selectedDevice, out deviceIdentification))
            {
                return null;
            }

            IDeviceAddress address;
            if (!svc.TryGetDeviceAddress(selectedDevice, OnlineManager, out address))
            {
                return null;
            }

            return Service.GetOnlineDevice(OnlineManager,
                selectedDevice.Gateway,
                address,
                deviceIdentification);
        }

        public override void Cleanup()
        {
            // The flag is set first so that queued dispatcher work shows no message box, and the
            // browser handler is removed before the browser is cleaned up.
            _isClosing = true;
            if (OnlineDeviceBrowserVM != null)
            {
                OnlineDeviceBrowserVM.OnlineDeviceChanged -= OnOnlineDeviceChanged;
                OnlineDeviceBrowserVM.Cleanup();
            }

            base.Cleanup();
        }
    }
}
