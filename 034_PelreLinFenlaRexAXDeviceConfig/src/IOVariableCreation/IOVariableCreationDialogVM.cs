/*
 * Drives a dialog that asks for an identifier and reports the outcome through DialogResult: Esc
 * and Cancel set it to false, while OK and Enter set it to true. Validation of InputText is the
 * only thing that sets IsEnabled, and that flag is what lets OK or Enter close the dialog with
 * true.
 */
using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.IOVariableCreation
{
    class IOVariableCreationDialogVM : ValidatableObservableObject
    {
        #region Properties
        private bool? _dialogResult;
        public bool? DialogResult
        {
            get => _dialogResult;
            set => Set(ref _dialogResult, value);
        }

        public RelayCommand EscKeyDownCommand => new RelayCommand(OnEscKeyDown);
        public RelayCommand CancelButtonClickCommand => new RelayCommand(OnEscKeyDown);
        public RelayCommand OkButtonClickCommand => new RelayCommand(OnOkButtonClick);
        public RelayCommand EnterKeyDownCommand => new RelayCommand(OnOkButtonClick);

        private void OnEscKeyDown() => DialogResult = false;

        private void OnOkButtonClick()
        {
            // If the last validated text was rejected, nothing happens, so pressing Enter on
            // invalid input leaves the dialog open.
            if (IsEnabled) DialogResult = true;
        }

        private bool _isEnabled;
        public bool IsEnabled
        {
            get => _isEnabled;
            set => Set(ref _isEnabled, value);
        }

        private string _inputText;
        public string InputText
        {
            get => _inputText;
            set => Set(ref _inputText, value);
        }

        [PropertyValidate("InputText")]
        public string ValidateInputText(string newValue)
        {
            // Empty or null input disables OK but returns an empty message, so no error text
            // appears before the user types.
            if (string.IsNullOrEmpty(newValue))
            {
                IsEnabled = false;
                return string.Empty;
            }

            if (APEnvironment.IECHelper.IsIECIdentifier(newValue))
            {
                IsEnabled = true;
                return string.Empty;
            }
            IsEnabled = false;
            // Two resource messages are joined by a newline, giving a two-line error.
            return $"{Resource.INVALID_IDENTIFIER}\n{Resource.VALID_IEC_NAME}";
        }
        #endregion
    }
}
