/*
 * View model behind the retain size mode validator dialog. It builds one result text from the
 * current mode, and its OK and Cancel commands close the dialog with a true or false DialogResult.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.AXDeviceConfig.SystemSettings;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.Validators
{
    /// <summary>
    /// View model of retain size mode validator dialog
    /// </summary>
    public class RetainSizeModeValidatorVM : ViewModelBase
    {
        private readonly RetainSizeModeValidatorDialog _dialog;
        public RetainSizeModeValidatorVM(RetainSizeModeValidatorDialog dialog, RetainSizeMode? controlMode)
        {
            _dialog = dialog;

            // A current mode of DefaultMode passes ExtendedMode's description first and
            // DefaultMode's second. Any other value, including null, reverses the order.
            switch(controlMode)
            {
                case RetainSizeMode.DefaultMode:
                    ValidatorResult = string.Format(Resource.RETAIN_SIZE_MODE_VALIDATE_RESULT,
                        RetainSizeMode.ExtendedMode.GetDescription(), RetainSizeMode.DefaultMode.GetDescription(),
                        System.Globalization.CultureInfo.CurrentCulture);
                    break;
                default:
                        ValidatorResult = string.Format(Resource.RETAIN_SIZE_MODE_VALIDATE_RESULT,
                        RetainSizeMode.DefaultMode.GetDescription(), RetainSizeMode.ExtendedMode.GetDescription(),
                        System.Globalization.CultureInfo.CurrentCulture);
                    break;
            }

            // ValidatorResult is a plain auto-property, so the change notification has to be
            // raised by hand after it is set.
            this.RaisePropertyChanged("ValidatorResult");
        }

        public string ValidatorResult { get; set; }

        /// <summary>
        /// Each read returns a new RelayCommand bound to the same handler.
        /// </summary>
        public RelayCommand OKBtnClickCommand
        {
            get
            {
                return new RelayCommand(OnOKBtnClick);
            }
        }
        /// <summary>
        /// DialogResult is set before Close so the code that opened the dialog sees true; Cancel
        /// does the same with false.
        /// </summary>
        private void OnOKBtnClick()
        {
            _dialog.DialogResult = true;
            _dialog.Close();
        }

        public RelayCommand CancelBtnClickCommand
        {
            get
            {
                return new RelayCommand(OnCancelBtnClick);
            }
        }
        private void OnCancelBtnClick()
        {
            _dialog.DialogResult = false;
            _dialog.Close();
        }
    }
}
