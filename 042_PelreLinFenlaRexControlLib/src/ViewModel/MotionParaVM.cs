/*
 * Base view model for a drive's motion parameters: the quick-stop switch, the error deceleration
 * text and the velocity ramp type. Setters write user changes straight into the config. Reload
 * swaps the config and loads all three values from it. A derived class shares the config through
 * the MotionParaConfig property.
 */
using System;
using System.Linq;
using PelreLin.FenlaRex.ControlLib.Model;
using System.Windows;
using GalaSoft.MvvmLight.CommandWpf;

namespace PelreLin.FenlaRex.ControlLib.ViewModel
{
    public class MotionParaVM : ValidatableViewModelBase
    {
        private IMotionParaConfig _iMotionParaConfig;

        private bool _isQuickStop;
        private string _errorDeceleration;
        private VelocityRampType _selectRampType;

        /// <summary>
        /// The constructor only stores the config. The displayed values keep their defaults until
        /// Reload runs.
        /// </summary>
        public MotionParaVM(IMotionParaConfig iMotionParaConfig)
        {
            _iMotionParaConfig = iMotionParaConfig;
        }
        /// <summary>
        /// Virtual so a subclass can swap in a config of its own type and run its own load.
        /// </summary>
        public virtual void Reload(IMotionParaConfig iMotionParaConfig)
        {
            MotionParaConfig = iMotionParaConfig;
            InitValue();
        }

        private void InitValue()
        {
            SelectRampType = MotionParaConfig.VelocityRampType;

            IsQuickStop = (MotionParaConfig.IsQuickStop == QuickStopType.ON);
            // With quick stop on, the config's error deceleration is overwritten with a fixed
            // value before it is shown, so the text shows that value rather than the stored one.
            if (IsQuickStop)
            {
                MotionParaConfig.ErrorDeceleration = 1.797e+308;
            }
            ErrorDeceleration = MotionParaConfig.ErrorDeceleration.ToString(System.Globalization.CultureInfo.CurrentCulture);
        }

        public IMotionParaConfig MotionParaConfig
        {
            set
            {
                _iMotionParaConfig = value;
            }
            get
            {
                return _iMotionParaConfig;
            }
        }

        public bool IsQuickStop
        {
            set
            {
                // An unchanged value returns early, so reloading the same state neither writes the
                // config nor refreshes the deceleration text.
                if(_isQuickStop.Equals(value))
                {
                    return;
                }
                Set(ref _isQuickStop, value);
                MotionParaConfig.IsQuickStop = value ? QuickStopType.ON : QuickStopType.OFF;

                // user selecte !value ,we need to get value from config.
                if (value.Equals(false))
                {
                    // Switching quick stop off refreshes the text from the config; switching it on
                    // leaves the text as it is.
                    ErrorDeceleration = MotionParaConfig.ErrorDeceleration.ToString(System.Globalization.CultureInfo.CurrentCulture);
                }
            }
            get { return _isQuickStop; }
        }

        public string ErrorDeceleration
        {
            set
            {
                // The text is kept even when it does not parse. The config changes only for
                // parseable input, which is read with the current culture like the ToString calls
                // above.
                Set(ref _errorDeceleration, value);

                if (!string.IsNullOrEmpty(value))
                {
                    double newValue = 0;
                    if (double.TryParse(value, out newValue))
                    {
                        MotionParaConfig.ErrorDeceleration = newValue;
                    }
                }
            }
            get { return _errorDeceleration; }
        }

        [PropertyValidate(nameof(ErrorDeceleration))]
        public string ValidateErrorDeceleration(string newValue)
        {
            if (String.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            double tempDecceleration = 0;
            if (!double.TryParse(newValue, out tempDecceleration))
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }

            return string.Empty;
        }

        public string ErrorDecelerationTooltip
        {
            get { return MotionParaConfig.ErrorDecelerationTooltip; }
        }
        public VelocityRampType SelectRampType
        {
            set
            {
                // The config is written on every set, even when the value is unchanged.
                Set(ref _selectRampType, value);
                MotionParaConfig.VelocityRampType = value;
            }
            get { return _selectRampType; }
        }

        [PropertyValidate(nameof(SelectRampType))]
        public string ValidateRampType(VelocityRampType newValue)
        {
            string errorMsg = string.Empty;
            // Anything past Quadratic_Smooth, the last ramp type, is rejected, so a member added
            // after it would fail validation.
            if (newValue > VelocityRampType.Quadratic_Smooth)
            {
                errorMsg = "error";
            }
            return errorMsg;
        }

        public string VelocityRampTypeTooltip
        {
            get { return MotionParaConfig.VelocityRampTypeTooltip; }
        }

        private bool _isOnline;
        public bool IsOnline
        {
            set
            {
                Set(ref _isOnline, value);
            }
            get
            {
                return _isOnline;
            }
        }
    }
}
