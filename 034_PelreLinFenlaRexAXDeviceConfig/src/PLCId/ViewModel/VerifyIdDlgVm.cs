/*
 * Dialog view model for checking an ID before going on. It wraps either a ProjectIdSetVm built
 * from a device object or a PLCIdSetVm built from an already connected device, both in Verify
 * view. OK stays enabled only while the child's CanUpdateId holds, and clicking it asks the child
 * to verify the current ID. Success closes the dialog with true; failure shows a mismatch message.
 */
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.PLCId.Service;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Devices.Interface;
using GalaSoft.MvvmLight.CommandWpf;
using System;
using System.Windows;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel
{
    public class VerifyIdDlgVm : PLCIdViewModelBase
    {
        private bool? _dialogResultValue;
        private RelayCommand _onBtnOKClickCommand;

        protected VerifyIdDlgVm()
        {

        }
        
        /// <summary>
        /// Chains to the private constructor, so VerifyIdType is set from idType before the child
        /// is created.
        /// </summary>
        public VerifyIdDlgVm(IDeviceObject devObj, SetIdType idType) : this(idType)
        {
            DeviceObject = devObj;
            IdVm = new ProjectIdSetVm(devObj, SetIdType.Verify);
            IdVm.DataChanged += OnDataChanged;
        }

        VerifyIdDlgVm(SetIdType idType)
        {
            VerifyIdType = idType;
        }

        /// <summary>
        /// The PLC ID path always uses SetIdType.PLCId as its verify type, and its child starts
        /// with the ID marked as existing.
        /// </summary>
        public VerifyIdDlgVm(IOnlineDevice22 onlineDevice, IDiaDeviceIdentification deviceId): this(SetIdType.PLCId)
        {
            DeviceId = deviceId;
            IdVm = new PLCIdSetVm(onlineDevice);
            IdVm.DataChanged += OnDataChanged;
        }

        public SetIdVm IdVm { get; protected set; }

        public string VerifyIdTitle
        {
            get
            {
                // The title is the description text of the verify type.
                return EnumHelper.GetEnumDescription(VerifyIdType);
            }
        }

        public bool? DialogResultValue
        {
            get { return _dialogResultValue; }
            set { Set(ref _dialogResultValue, value); }
        }

        public RelayCommand OnBtnOKClickCommand
        {
            get
            {
                return _onBtnOKClickCommand ?? (_onBtnOKClickCommand = new RelayCommand(OnOKBtnClicked, CanVerifyId, false));
            }
        }

        private SetIdType VerifyIdType { get; set; }

        private IDeviceObject DeviceObject { get; set; }

        public IDiaDeviceIdentification DeviceId { get; private set; }

        /// <summary>
        /// Only a PLC ID child takes a window owner; for a project child the call does nothing.
        /// </summary>
        public void SetWindowOwner(Window owner)
        {
            (IdVm as PLCIdSetVm)?.SetWindowOwner(owner);
        }

        protected bool CanVerifyId()
        {
            return IdVm != null && IdVm.CanUpdateId;
        }

        void OnOKBtnClicked()
        {
            var ret = IdVm.VerifyCurrentId();
            if (!ret)
            {
                // The popup code ORs the verify type with the matching mismatch kind, so PLC ID
                // and project ID failures get their own texts.
                var type = VerifyIdType.Equals(SetIdType.PLCId) ?
                    FailedType.PLCIdMismatch : FailedType.ProjectIdMismatch;
                PopupMsg<FailedMsgType>((int)VerifyIdType | (int)type);
                return;
            }
            DialogResultValue = ret;
        }

        void OnDataChanged(object sender, EventArgs e)
        {
            UpdateOKBtnStatus();
        }

        void UpdateOKBtnStatus()
        {
            RaisePropertyChanged("OnBtnOKClickCommand");
        }

        public override void Cleanup()
        {
            // Unhooks the child before cleaning it up and clearing IdVm, which leaves CanVerifyId
            // false afterwards.
            if (IdVm != null)
            {
                IdVm.DataChanged -= OnDataChanged;
                IdVm.Cleanup();
                IdVm = null;
            }
            base.Cleanup();
        }
    }
}
