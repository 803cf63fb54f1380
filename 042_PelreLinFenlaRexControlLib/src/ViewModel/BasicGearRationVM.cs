/*
 * Backs a modal gear-ratio dialog. The user types a numerator and a denominator, and each setter
 * parses its text into a uint field. Once both are nonzero, the setter hands them to the
 * subclass's UpdateScalingIncs, which writes them to the shared config and turns them into a
 * scaling increment string. Every change to the ratio texts or to ScalingIncs recomputes
 * IsValueValid. OK sends the validated increments to the transmission view model and closes the
 * dialog with true. Cancel puts back the ratio loaded at construction and closes with false.
 */
using System;
using PelreLin.FenlaRex.ControlLib.Model;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;
using PelreLin.FenlaRex.ControlLib.Utility;

namespace PelreLin.FenlaRex.ControlLib.ViewModel
{
    /// <summary>
    /// Subclasses supply only UpdateScalingIncs. It is called from the base constructor through
    /// InitValue, so it may rely only on fields the base constructor assigns, not on anything a
    /// subclass constructor sets.
    /// </summary>
    public abstract class BasicGearRatioVM : ValidatableViewModelBase
    {
        private readonly Window _window;
        protected readonly IServoGearRatioConfig _servoGearRatioConfig;
        protected readonly TransMechVM _transMechVM;

        /// <summary>
        /// Last parsed numerator. Both the setter and ValidateNumeratorValue write it through
        /// uint.TryParse, which leaves 0 when the text does not parse.
        /// </summary>
        private uint _numeratorValue;
        private string _unitNumeratorValue;

        private uint _denominatorValue;
        private string _unitDenominatorValue;

        /// <summary>
        /// Filled only by ValidateScalingIncs as a side effect of its int parse, so OK sends the
        /// value from the last validated ScalingIncs text.
        /// </summary>
        private int _scalingIncsValue;
        private string _scalingIncs;

        private bool _isValueValid;

        /// <summary>
        /// The ratio held by the config at construction, kept so Cancel can undo the writes
        /// UpdateScalingIncs makes to the config while the dialog is open.
        /// </summary>
        private uint _originalNumeratorValue;
        private uint _originalDenominatorValue;

        public abstract void UpdateScalingIncs(uint numeratorValue, uint denominatorValue);

        protected BasicGearRatioVM(Window window, IServoGearRatioConfig servoGearRatioConfig,TransMechVM transMechVM)
        {
            _window = window;
            _servoGearRatioConfig = servoGearRatioConfig;
            _transMechVM = transMechVM;

            // The three fields above must be assigned before this call, because the setters it
            // triggers call UpdateScalingIncs, which uses the config and the transmission view
            // model.
            InitValue();
        }
        private void InitValue()
        {
            _numeratorValue = _servoGearRatioConfig.UnitNumeratorValue;
            _denominatorValue = _servoGearRatioConfig.UnitDenominatorValue;
            _originalNumeratorValue = _numeratorValue;
            _originalDenominatorValue = _denominatorValue;

            // The denominator field is already loaded at this point, so setting the numerator text
            // can compute ScalingIncs at once. For example, a config ratio of 3/2 gives the text
            // "3" with both values nonzero, so UpdateScalingIncs(3, 2) runs here and runs again
            // when the denominator text is set.
            UnitNumeratorValue = _numeratorValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            UnitDenominatorValue = _denominatorValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        public string UnitNumeratorValue
        {
            get { return _unitNumeratorValue; }
            set
            {
                Set(ref _unitNumeratorValue, value);

                // The parse runs first and refreshes _numeratorValue before the zero checks. Text
                // such as "0", "abc" or an empty string clears ScalingIncs instead of calling the
                // subclass, and that makes IsValueValid false.
                if (!uint.TryParse(value, out _numeratorValue) || _numeratorValue.Equals(0) || _denominatorValue.Equals(0))
                {
                    ScalingIncs = string.Empty;
                }
                else
                {
                    UpdateScalingIncs(_numeratorValue, _denominatorValue);
                }

                UpdateOKButtonStatus();
            }
        }
        [PropertyValidate(nameof(UnitNumeratorValue))]
        public string ValidateNumeratorValue(string newValue)
        {
            // Validation parses into the same field the setter uses, so validating also updates
            // _numeratorValue. The accepted range is 1 to uint.MaxValue, which is the range the
            // message reports.
            if (uint.TryParse(newValue, out _numeratorValue) && !_numeratorValue.Equals(0))
            {                
                return string.Empty;
            }

            return string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.VALUE_SCOPE, 1, uint.MaxValue);
        }

        public string UnitDenominatorValue
        {
            get { return _unitDenominatorValue; }
            set
            {
                Set(ref _unitDenominatorValue, value);

                if (!uint.TryParse(value, out _denominatorValue) || _denominatorValue.Equals(0) || _numeratorValue.Equals(0))
                {
                    ScalingIncs = string.Empty;
                }
                else
                {
                    UpdateScalingIncs(_numeratorValue, _denominatorValue);
                }


                UpdateOKButtonStatus();
            }
        }
        [PropertyValidate(nameof(UnitDenominatorValue))]
        public string ValidateDenominatorValue(string newValue)
        {
            if (uint.TryParse(newValue, out _denominatorValue) && !_denominatorValue.Equals(0))
            {
                return string.Empty;
            }
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.VALUE_SCOPE, 1, uint.MaxValue);
        }

        /// <summary>
        /// OK is enabled only when both ratio texts parse as uint and ScalingIncs parses as a
        /// positive int. For example, "4", "1" and "10000" give true. A zero ratio passes the uint
        /// parse but leaves ScalingIncs empty, so it still gives false.
        /// </summary>
        private void UpdateOKButtonStatus()
        {
            uint numeratorOut;
            uint denominatorOtu;
            int scalingIncs;

            if (uint.TryParse(UnitNumeratorValue, out numeratorOut)
                && uint.TryParse(UnitDenominatorValue, out denominatorOtu)
                && int.TryParse(ScalingIncs, out scalingIncs))
            {
                IsValueValid = scalingIncs > 0;
            }
            else
            {
                IsValueValid = false;
            }
        }

        public int ScalingIncsValue
        {
            get { return _scalingIncsValue; }
            set { _scalingIncsValue = value; }
        }

        public string ScalingIncs
        {
            get { return _scalingIncs; }
            set
            {
                // Set notifies only when the text changes. The extra RaisePropertyChanged also
                // notifies for an unchanged value, and the OK state is recomputed either way.
                Set(ref _scalingIncs, value);
                RaisePropertyChanged(nameof(ScalingIncs));
                UpdateOKButtonStatus();
            }
        }
        [PropertyValidate(nameof(ScalingIncs))]
        public string ValidateScalingIncs(string newValue)
        {
            if (String.IsNullOrEmpty(newValue))
            {
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.VALUE_SCOPE, 1, int.MaxValue);
            }
            /// Variable for overflow check: values above int.MaxValue are out of range.
            const ulong magicNumber = Int32.MaxValue;
            // Text above int.MaxValue is rejected before the int parse. For example, "3000000000"
            // exceeds 2147483647 and returns the 1 to int.MaxValue range message.
            if (ulong.Parse(newValue, System.Globalization.CultureInfo.InvariantCulture) > magicNumber)
            {
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.VALUE_SCOPE, 1, int.MaxValue);
            }

            // This parse stores the accepted value in _scalingIncsValue, which OnBtnOKClick later
            // sends to the transmission view model.
            if (!int.TryParse(newValue, out _scalingIncsValue))
            {
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.VALUE_SCOPE, 1, int.MaxValue);
            }

            if (ScalingIncsValue <= 0)
            {
                return string.Format(System.Globalization.CultureInfo.InvariantCulture, Resources.VALUE_SCOPE, 1, int.MaxValue);
            }

            return string.Empty;
        }

        public bool IsValueValid
        {
            get { return _isValueValid; }
            set { Set(ref _isValueValid, value); }
        }

        /// <summary>
        /// OnBtnOKClickCommand
        /// </summary>
        private RelayCommand _OnBtnOKClickCommand;
        public RelayCommand OnBtnOKClickCommand
        {
            get
            {
                return _OnBtnOKClickCommand ?? (_OnBtnOKClickCommand = new RelayCommand(OnBtnOKClick));
            }
        }

        /// <summary>
        /// OnBtnOKClick
        /// </summary>
        private void OnBtnOKClick()
        {
            // Drive object access is released first. Then the result is handed on, and setting
            // DialogResult closes the dialog.
            _servoGearRatioConfig.ReleaseDriveObjectAccess();
            _transMechVM.ScalingIncs = ScalingIncsValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            _window.DialogResult = true;
        }


        /// <summary>
        /// OnBtnCancelClickCommand
        /// </summary>
        private RelayCommand _OnBtnCancelClickCommand;
        public RelayCommand OnBtnCancelClickCommand
        {
            get
            {
                return _OnBtnCancelClickCommand ?? (_OnBtnCancelClickCommand = new RelayCommand(OnBtnCancelClick));
            }
        }

        /// <summary>
        /// OnBtnCancelClick
        /// </summary>
        private void OnBtnCancelClick()
        {
            // Cancel restores the ratio values the config held when the dialog opened, then
            // closes the dialog.
            _servoGearRatioConfig.UnitNumeratorValue = _originalNumeratorValue;
            _servoGearRatioConfig.UnitDenominatorValue = _originalDenominatorValue;
            _window.DialogResult = false;
        }
    }

    public class LinearMotorGearRatioVM : BasicGearRatioVM
    {
        public LinearMotorGearRatioVM(Window window, IServoGearRatioConfig servoGearRatioConfig, TransMechVM transMechVM) 
            : base(window, servoGearRatioConfig, transMechVM)
        {
        }

        /// <summary>
        /// Read from the transmission view model on each call, so the calculation uses its current
        /// encoder setting.
        /// </summary>
        public int LinearEncodeMovementPerPulse
        {
            get
            {
                return _transMechVM.TransMech.LinearEncoderMPP;
            }
        }

        public MovementDistanceUnit MovementUnit
        {
            get
            {
                return _transMechVM.TransMech.LinearMovementUnit;
            }
        }

        /// <summary>
        /// The config receives the new ratio before the calculation, so it holds that ratio even if
        /// the calculation fails. The denominator is passed before the numerator. A failed
        /// calculation leaves ScalingIncs empty, which keeps OK disabled.
        /// </summary>
        public override void UpdateScalingIncs(uint numeratorValue, uint denominatorValue)
        {
            _servoGearRatioConfig.UnitNumeratorValue = numeratorValue;
            _servoGearRatioConfig.UnitDenominatorValue = denominatorValue;
            UInt64 result;
            if(Utility.Utility.TryCalculatePulsePerUnit(
                LinearEncodeMovementPerPulse,
                MovementUnit,
                denominatorValue,
                numeratorValue,
                out result)
            )                
            {
                ScalingIncs = result.ToString();
            }
            else
            {
                ScalingIncs = string.Empty;
            }
        }
    }

    public class ServoGearRatioVM : BasicGearRatioVM
    {
        public ServoGearRatioVM(Window window, IServoGearRatioConfig servoGearRatioConfig, TransMechVM transMechVM) 
            : base(window, servoGearRatioConfig, transMechVM)
        {
        }

        public int MaxResolution
        {
            get { return _servoGearRatioConfig.MaxResolution; }
        }

        /// <summary>
        /// Same flow as the linear version, but the increments come from the drive's maximum
        /// resolution and the ratio through TryCalculatePulsesRotation.
        /// </summary>
        public override void UpdateScalingIncs(uint numeratorValue, uint denominatorValue)
        {
            _servoGearRatioConfig.UnitNumeratorValue = numeratorValue;
            _servoGearRatioConfig.UnitDenominatorValue = denominatorValue;
            UInt64 result;
            if (Utility.Utility.TryCalculatePulsesRotation(
                MaxResolution,
                denominatorValue,
                numeratorValue,
                out result)
            )
            {
                ScalingIncs = result.ToString();
            }
            else
            {
                ScalingIncs = string.Empty;
            }
        }
    }
}
