/*
 * View model behind the pre-scan settings dialog. It exposes resource text for the labels, an
 * application-reset checkbox flag, a flag enabling the reset and OK controls, and an OK command.
 * On OK, if reset is checked and an online device was supplied, it disables the controls, shows a
 * wait cursor and asks ShellCmdService for a warm restart. It then re-enables the controls, clears
 * the cursor and closes the dialog with a true result.
 */
using PELTELOR.ElreVia.Core.Online;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using System.Windows.Input;

namespace PelreLin.FenlaRex.HarmonyExtension.DeviceScanPatch
{
    /// <summary>
    /// Class defines the view model of DeviceScanPreSettingDialog
    /// </summary>
    public class DeviceScanPreSettingVM : ViewModelBase
    {
        #region Member variables

        private readonly DeviceScanPreSettingDialog _dialog;

        private bool isApplicatoinResetChecked = false;

        private bool isResetAndOKControlsEnable = true;

        private readonly IOnlineDevice16 _currentOnlineDevice = null;

        #endregion Member variables

        #region Constructor

        /// <summary>
        /// onLineDevice may be null. In that case OK never triggers a restart, whatever the
        /// checkbox says. The four text properties are get-only, so the notifications only prompt
        /// bindings to read them again.
        /// </summary>
        public DeviceScanPreSettingVM(DeviceScanPreSettingDialog dialog, IOnlineDevice16 onLineDevice)
        {
            _dialog = dialog;
            _currentOnlineDevice = onLineDevice;
            RaisePropertyChanged("OKButton");
            RaisePropertyChanged("ApplicationReset");
            RaisePropertyChanged("ApplicationResetToolTip");
            RaisePropertyChanged("DeviceScanPreSettingDialogTitle");
        }

        #endregion Constructor

        #region Properties

        public string OKButton
        {
            get { return Resource.OKBUTTON; }
        }

        public string ApplicationReset
        {
            get { return Resource.APPLICATIONRESET; }
        }

        public string ApplicationResetToolTip
        {
            get { return Resource.APPLICATIONRESERTOOLTIP; }
        }

        public string DeviceScanPreSettingDialogTitle
        {
            get { return Resource.PRODUCT_NAME; }
        }

        public bool IsApplicationResetChecked
        {
            get
            {
                return isApplicatoinResetChecked;
            }
            set
            {
                // Notifies only on a real change, so re-setting the same value raises nothing.
                if (isApplicatoinResetChecked != value)
                {
                    isApplicatoinResetChecked = value;
                    RaisePropertyChanged("IsApplicationResetChecked");
                }
            }
        }

        public bool IsResetAndOKControlsEnable
        {
            get
            {
                return isResetAndOKControlsEnable;
            }

            set
            {
                // Unlike IsApplicationResetChecked, this setter raises a notification even when
                // the value is unchanged.
                isResetAndOKControlsEnable = value;
                RaisePropertyChanged("IsResetAndOKControlsEnable");
            }
        }

        public IOnlineDevice16 CurrentOnLineDevice
        {
            get
            {
                return _currentOnlineDevice;
            }
        }

        public RelayCommand OkBtnClickCommand
        {
            // Each read builds a new RelayCommand bound to OnOkBtnClick.
            get { return new RelayCommand(OnOkBtnClick); }
        }

        #endregion Properties

        #region Private method

        private void OnOkBtnClick()
        {
            // A restart needs both the checked box and a non-null device; otherwise OK only closes
            // the dialog.
            if (IsApplicationResetChecked && CurrentOnLineDevice != null)
            {
                IsResetAndOKControlsEnable = false;
                Mouse.OverrideCursor = Cursors.Wait;
                var shellCmdService = new ShellCmdService();
                // The controls stay disabled and the wait cursor stays up until WarmRestart
                // returns to this method.
                shellCmdService.WarmRestart(CurrentOnLineDevice);
            }
            IsResetAndOKControlsEnable = true;
            Mouse.OverrideCursor = null;
            // The dialog result is true whether or not a restart was issued.
            _dialog.DialogResult = true;
            _dialog.Close();
        }

        #endregion Private method
    }
}
