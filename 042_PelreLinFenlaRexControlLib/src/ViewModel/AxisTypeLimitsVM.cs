using System;
using System.Linq;
using System.Windows;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.Utility;
using GalaSoft.MvvmLight.CommandWpf;

namespace PelreLin.FenlaRex.ControlLib.ViewModel
{
    /// <summary>
    /// Edits axis type, virtual mode, software position limits and the modulo period. Numeric
    /// fields are held as text so invalid input stays visible. Only text that parses as a double is
    /// written to the config.
    /// </summary>
    public class AxisTypeLimitsVM : ValidatableViewModelBase
    {
        private IAxisTypeLimitsConfig _iAxisTypeLimitsConfig;
        protected ITransMechConfig _transMechConfig;

        private bool _virtualModeEnabled;
        private Visibility _virtualModeVisibility;
        private AxisType _selectAxisType;
        private bool _isSoftwareLimitsActivated;
        private string _negative;
        private string _positive;
        private string _moduloValue;
        /// <summary>
        /// 2^31 = 2147483648 as a double. It is computed in double arithmetic, so it cannot
        /// overflow int. Ratios at or above it are rejected.
        /// </summary>
        private const double intMaxInDouble = Int32.MaxValue + 1.0;
        /// <summary>
        /// The fields are not read from the config here, so Reload must run before the editors show
        /// real values.
        /// </summary>
        public AxisTypeLimitsVM(IAxisTypeLimitsConfig iAxisTypeLimitsConfig, ITransMechConfig transMechConfig)
        {
            _iAxisTypeLimitsConfig = iAxisTypeLimitsConfig;
            _transMechConfig = transMechConfig;
            VirtualModeVisibility = Visibility.Visible;
        }
        public void Reload(IAxisTypeLimitsConfig iAxisTypeLimitsConfig,ITransMechConfig transMechConfig)
        {
            AxisTypeLimitsConfig = iAxisTypeLimitsConfig;
            _transMechConfig = transMechConfig;
            InitValue();
        }
        /// <summary>
        /// Backing fields are filled first so the bool and enum setters below see no change and do
        /// not write back to the config. The text setters still write the same parsed numbers back.
        /// Negative is set before Positive, and each re-validates the other.
        /// </summary>
        private void InitValue()
        {
            _virtualModeEnabled = AxisTypeLimitsConfig.VirtualModeEanbled;
            _selectAxisType = AxisTypeLimitsConfig.AxisType;
            _isSoftwareLimitsActivated = AxisTypeLimitsConfig.IsSoftwareLimitsActivated;
            _negative = AxisTypeLimitsConfig.Negative.ToString();
            _positive = AxisTypeLimitsConfig.Positive.ToString();
            _moduloValue = AxisTypeLimitsConfig.ModuloValue.ToString();

            Negative = _negative;
            Positive = _positive;
            IsVirtualMode = _virtualModeEnabled;
            SelectAxisType = _selectAxisType;
            IsSoftwareLimitsActivated = _isSoftwareLimitsActivated;
            ModuloValue = _moduloValue;
        }

        public IAxisTypeLimitsConfig AxisTypeLimitsConfig
        {
            set
            {
                _iAxisTypeLimitsConfig = value;
            }
            get
            {
                return _iAxisTypeLimitsConfig;
            }
        }

        public bool IsVirtualMode
        {
            set
            {
                // The config is written only on a real change, but the notification is raised even
                // when the value is unchanged.
                if (!(_virtualModeEnabled.Equals(value)))
                {
                    AxisTypeLimitsConfig.VirtualModeEanbled = value;
                }
                Set(ref _virtualModeEnabled, value);
                RaisePropertyChanged("IsVirtualMode");
            }
            get { return _virtualModeEnabled; }
        }

        public Visibility VirtualModeVisibility
        {
            get { return _virtualModeVisibility; }
            set
            {
                Set(ref _virtualModeVisibility, value);
            }
        }

        public AxisType SelectAxisType
        {
            set
            {
                if (!(_selectAxisType.Equals(value)))
                {
                    AxisTypeLimitsConfig.AxisType = value;
                }
                Set(ref _selectAxisType, value);
                RaisePropertyChanged("SelectAxisType");
                // Assigning the stored text again runs those setters again. The limits then
                // re-validate each other under the new axis type, and all three fields are
                // re-notified.
                ModuloValue = _moduloValue;
                Negative = _negative;
                Positive = _positive;
            }
            get { return _selectAxisType; }
        }

        public bool IsSoftwareLimitsActivated
        {
            set
            {
                if (!(_isSoftwareLimitsActivated.Equals(value)))
                {
                    AxisTypeLimitsConfig.IsSoftwareLimitsActivated = value;
                }
                Set(ref _isSoftwareLimitsActivated, value);
                RaisePropertyChanged("IsSoftwareLimitsActivated");
                // Both limits are re-validated and re-notified whenever this is set, even without
                // a change.
                ValidateProperty(nameof(Negative), Negative);
                RaisePropertyChanged("Negative");
                ValidateProperty(nameof(Positive), Positive);
                RaisePropertyChanged("Positive");
            }
            get { return _isSoftwareLimitsActivated; }
        }

        public string Negative
        {
            set
            {
                // Empty or unparsable text is kept for display and validation, while the config
                // keeps its last valid number.
                if (!string.IsNullOrEmpty(value))
                {
                    double newValue = 0;
                    if (double.TryParse(value, out newValue))
                    {
                        AxisTypeLimitsConfig.Negative = newValue;
                    }
                }
                Set(ref _negative, value);
                // The ordering rule spans both limits, so editing one re-validates the other.
                // Otherwise a stale error could stay on Positive after Negative is corrected.
                ValidateProperty(nameof(Positive), Positive);
                RaisePropertyChanged("Positive");
            }
            get { return _negative; }
        }

        [PropertyValidate(nameof(Negative))]
        public string ValidateNegative(string newValue)
        {
            // With software limits disabled, any text passes, including empty text.
            if (this.SoftwareLimitsDisabled == true) { return string.Empty; }

            // Check for empty values
            if (String.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            // Check for valid double values
            double tempNeg = 0;
            // On a parse failure the out value is 0. The base message ignores it and depends only
            // on InvertDirection. With an inverted direction, this field reports the
            // maximum-position range.
            if (!CanTryParse(newValue, out tempNeg))
            {
                return IsPosLimitValueFromNegativeOutOfRange(tempNeg);
            }

            // Check for negative limit should be less than positive limit
            string errorMsg = string.Empty;
            // A rotary axis skips the ordering check. The check also runs only when the other
            // limit parses; an unparsable other limit is reported by its own validator.
            if (!SelectAxisType.Equals(AxisType.RotaryAxis))
            {
                double posLimit = 0;
                if (CanTryParse(Positive, out posLimit))
                {
                    errorMsg = IsEqualMinAndMaxPositionLimit(tempNeg, posLimit);
                }
            }
            return errorMsg;
        }

        public string NegativeTooltip
        {
            get { return AxisTypeLimitsConfig.NegativeTooltip; }
        }

        public virtual string NegativeTooltipScope
        {
            get
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }
        }

        public string Positive
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    double newValue = 0;
                    if (double.TryParse(value, out newValue))
                    {
                        AxisTypeLimitsConfig.Positive = newValue;
                    }
                }
                Set(ref _positive, value);
                ValidateProperty(nameof(Negative), Negative);
                RaisePropertyChanged("Negative");
            }
            get { return _positive; }
        }

        [PropertyValidate(nameof(Positive))]
        public string ValidatePositive(string newValue)
        {
            if (this.SoftwareLimitsDisabled == true) { return string.Empty; }

            // Check for empty values
            if (String.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            // Check for valid double values
            double tempPos = 0;
            if (!CanTryParse(newValue, out tempPos))
            {
                return IsPosLimitValueFromPositiveOutOfRange(tempPos);
            }

            // Check for Max Position should be greater than Min Position
            string errorMsg = string.Empty;
            if (!SelectAxisType.Equals(AxisType.RotaryAxis))
            {
                double negLimit = 0;
                if (CanTryParse(Negative, out negLimit))
                {
                    errorMsg = IsEqualMinAndMaxPositionLimit(negLimit, tempPos);
                }
            }

            return errorMsg;
        }

        public string PositiveTooltip
        {
            get { return AxisTypeLimitsConfig.PositiveTooltip;  }
        }

        public virtual string PositiveTooltipScope
        {
            get
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }
        }

        /// <summary>
        /// True only for a linear axis with software limits activated. Every other axis type gives
        /// false, whatever the activation.
        /// </summary>
        protected bool IsSyncPositionLimitActivated()
        {
            // rotary and linear is valid,although isSoftwareLimitsActivated is true
            if (SelectAxisType != AxisType.LinearAxis)
            {
                return false;
            }
            // other axis should be checked
            if (!IsSoftwareLimitsActivated)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Virtual method added to override this error messages when values are greater
        /// than intMaxInDouble for DS402AxisTypeLimitsVM model
        /// </summary>
        protected virtual string IsPosLimitValueFromNegativeOutOfRange(double posLimitValue)
        {
            // check for Min Position, Min Position should not be lessthan Max Position
            // This should be always negative
            if (_transMechConfig.InvertDirection) // negative direction
            {
                return Resources.MAX_POSITION_LIMIT_VALID_RANGE;
            }
            else
            {
                return Resources.MIN_POSITION_LIMIT_VALID_RANGE;
            }
        }

        /// <summary>
        /// Virtual method added to override this error messages when values are greater
        /// than intMaxInDouble for DS402AxisTypeLimitsVM model
        /// </summary>
        protected virtual string IsPosLimitValueFromPositiveOutOfRange(double posLimitValue)
        {
            if (_transMechConfig.InvertDirection)
            {
                return Resources.MIN_POSITION_LIMIT_VALID_RANGE;
            }
            else
            {
                return Resources.MAX_POSITION_LIMIT_VALID_RANGE;
            }
        }

        /// <summary>
        /// Virtual method added to override this error messages when values are greater
        /// than intMaxInDouble for DS402AxisTypeLimitsVM model
        /// </summary>
        protected virtual string IsEqualMinAndMaxPositionLimit(double posLimitValueFromNegative, double posLimitValueFromPositive)
        {
            // Equal limits are rejected too: -10 and -10 gives the error, while -10 and 5 passes.
            if (posLimitValueFromPositive.CompareTo(posLimitValueFromNegative) <= 0)
            {
                return Resources.NEGATIVE_MUST_BE_LESS_THAN_POSITIVE;
            }
            return string.Empty;
        }

        protected virtual bool CanTryParse(string value, out double parseVal)
        {
            if (!double.TryParse(value, out parseVal))
            {
                return false;
            }
            return true;
        }

        public string ModuloValue
        {
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    double newValue = 0;
                    if (double.TryParse(value, out newValue))
                    {
                        AxisTypeLimitsConfig.ModuloValue = newValue;
                    }
                }
                Set(ref _moduloValue, value);
                RaisePropertyChanged("ModuloValue");
            }
            get { return _moduloValue; }
        }

        [PropertyValidate(nameof(ModuloValue))]
        public virtual string ValidateModuloValue(string newValue)
        {
            // Check for empty values
            if (String.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            double tempModulo = 0;
            // Check for valid double values
            if (!double.TryParse(newValue, out tempModulo))
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }

            /// Modulo should always be greater than zero
            if (tempModulo.CompareTo(Double.Epsilon) <= 0)
            {
                return Resources.ERROR_MSG_VALUE_POSITIVE;
            }


            string outText = string.Empty;
            // The ratio checks below apply only to a rotary axis. Other types pass once the period
            // is positive.
            if(this.SelectAxisType == AxisType.RotaryAxis)
            {
                // Example: period 360, denominator 1000 and numerator 1 give 360000, which is
                // below 2^31 and integral, so it passes. Period 3000000 gives 3e9 / 1 >= 2^31 and
                // fails. Period 0.0001 gives 0.1, which fails the integer check. The integer check
                // uses this product, before the division by the numerator.
                double stepsPerRev = tempModulo * _transMechConfig.RatioTechUnitsDenom;
                if ((stepsPerRev / _transMechConfig.RatioTechUnitsNum).CompareTo(intMaxInDouble) >= 0)
                {
                    // Period * TechUnitsDenomenator / TechUnitsNumerator  >= 2^31
                    // may cause value overflows.
                    outText = Resources.INVALID_PERIOD_RATIO;
                    return outText;
                }
                else if(false == Utility.Utility.IsInteger(stepsPerRev))
                {
                    // Modulo in DU must be integer because of the check before.
                    // Modulo in TC needs also to be an integer.
                    //
                    // The PLC command MC_MoveAbsolute sets the "Position" parameter
                    // to MOD("target position in DU", ModuloValueInDu = ModuloValue)
                    // although an error message is put when the MOD function encounter
                    // a non-integer Modulo (ModuloValueInDu=ModuloValue) value since MOD
                    // does a conversion from LREAL to DINT that's why we need to
                    // ensure that the usage of MC functions does not lead to PLC
                    // errors by alerting the user if the ModuloValue in TC leads
                    // to a non-integer value when converted to DU (in the backend
                    // we round the ModuloValueInDu value).
                    //
                    outText = Resources.PERIOD_TIMES_DWRATIOTECHUNITS_NOT_INTEGRAL;
                }
                else
                {
                    // check pure scale factor
                    // transform to pure scale(cannot excess 4 worlds long).
                    // modulo = modulo * 10^x ,to get intNum
                    // DWTecNum = DWTecNum * 10^x,to get TecNumInt
                    // DWTecDenom = DWTecDenom * 10^x,to get TecDenomInt
                    // pureModuloValue = intNum / TecNumInt * TecDenomInt
                    // because modulo,TecNum,TecDenom are interer values
                    // in range(INT32) .the multiplier of modulo are not
                    // excess (|INT64|/|INT32|),it's true(*).
                    long pureNum, pureDenom;
                    // Only the returned message is used; the reduced numerator and denominator are
                    // discarded.
                    outText =Utility.Utility.CheckPureScaleFactor(
                            _transMechConfig.RatioTechUnitsNum,
                        _transMechConfig.RatioTechUnitsDenom,
                            out pureNum,
                            out pureDenom);
                }
            }
            return outText;
        }
        public string ModuloValueTooltip
        {
            get { return AxisTypeLimitsConfig.ModuloValueTooltip;}
        }

        public bool IsVirtual
        {
            get
            {
                return AxisTypeLimitsConfig.IsVirtual;
            }
        }

        #region Only available if a DS402 axis is selected in module view
        /// <summary>
        /// These two are only stored and notified here. Setting SoftwareLimitsDisabled does not by
        /// itself re-run the limit validators, which read it.
        /// </summary>
        private bool _isOnline;
        public bool IsOnline
        {
            set {
                Set(ref _isOnline, value);
            }
            get {
                return _isOnline;
            }
        }

        private bool _softwareLimitsDisabled;
        public bool SoftwareLimitsDisabled
        {
            set
            {
                Set(ref _softwareLimitsDisabled, value);
            }
            get
            {
                return _softwareLimitsDisabled;
            }
        }
        #endregion
    }
}
