/*
 * Base view model for a dialog that sets an ID. The subclass's CanUpdateId enables the OK command.
 * Clicking OK runs UpdateId, shows a success or failure message built from the returned code, and
 * closes the dialog through DialogResultValue. Subclasses set NewId before the base click handler
 * runs, and their UpdateId overrides add failure bits to msgCode.
 */
using GalaSoft.MvvmLight.CommandWpf;
using System.Windows;

namespace PelreLin.FenlaRex.AXDeviceConfig.PLCId.ViewModel
{
    public abstract class BaseSetIdDlgVm : PLCIdViewModelBase
    {
        private bool _isIdle = true;
        private bool _isClosing;
        private bool? _dialogResultValue;
        private RelayCommand _onBtnOKClickCommand;
        protected abstract bool CanUpdateId();

        public bool? DialogResultValue
        {
            get { return _dialogResultValue; }
            set { Set(ref _dialogResultValue, value); }
        }

        public RelayCommand OnBtnOKClickCommand
        {
            get
            {
                // Created on first access; every later access returns the same instance.
                return _onBtnOKClickCommand ??
                    (_onBtnOKClickCommand = new RelayCommand(OnOKBtnClicked, CanUpdateId, false));
            }
        }

        protected string NewId { get; set; }

        public PLCIdSetVm PLCIdVm { get; protected set; }

        public bool IsIdle
        {
            get
            {
                return _isIdle;
            }
            set
            {
                _isIdle = value;
                RaisePropertyChanged("IsIdle");
            }
        }

        public void SetWindowOwner(Window owner)
        {
            PLCIdVm?.SetWindowOwner(owner);
        }

        protected virtual void OnOKBtnClicked()
        {
            try
            {
                IsIdle = false;
                int msgCode = 0;
                // IsIdle is false only while UpdateId runs. msgCode starts at 0 and collects bits
                // from the overrides; for example, PLCIdSetDlgVm sets it to 1 and then ORs in its
                // failure value.
                var ret = UpdateId(NewId, ref msgCode);
                IsIdle = true;
                if (!ret)
                {
                    PopupMsg<FailedMsgType>(msgCode);
                    return;
                }

                PopupMsg<SucceedMsgType>(msgCode);
                // DialogResultValue becomes true only after a successful update, and only after
                // the success message has been shown.
                DialogResultValue = true;
            }
            catch (Service.PLCIdException ex)
            {
                // A PLCIdException restores IsIdle and shows its Message, unless Cleanup has
                // already run.
                IsIdle = true;

                if (!_isClosing)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
            }
        }

        protected virtual bool UpdateId(string newId, ref int msgCode)
        {
            // An empty ID means the ID is being cleared, so the Cleard bit is added; any other ID
            // adds Set. Both branches report success.
            if (newId.Length == 0)
            {
                //PLC ID cleared.
                msgCode |= (int)SucceedType.Cleard;
            }
            else
            {
                //New PLC update done.
                msgCode |= (int)SucceedType.Set;
            }
            return true;
        }

        protected void UpdateOKBtnStatus()
        {
            RaisePropertyChanged("OnBtnOKClickCommand");
        }

        public override void Cleanup()
        {
            // Set before the base cleanup so that a late exception no longer shows an error box.
            _isClosing = true;
            base.Cleanup();
        }
    }
}
