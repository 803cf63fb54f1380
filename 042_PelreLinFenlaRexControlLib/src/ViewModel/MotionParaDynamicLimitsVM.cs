/*
 * Extends the motion parameter view model with four dynamic limits (velocity, acceleration,
 * deceleration and jerk), each edited as text. Every setter stores the text first and writes the
 * parsed double to the config only when the text parses, so unparseable input stays on screen
 * while the config keeps its last good value. The validators require only non-empty, parseable
 * text and check neither sign nor range. Reload swaps the config, and InitValue pushes the stored
 * values back through all the setters, including the inherited ones.
 */
using PelreLin.FenlaRex.ControlLib.Model;
using System;

namespace PelreLin.FenlaRex.ControlLib.ViewModel
{
    public class MotionParaDynamicLimitsVM:MotionParaVM
    {
        /// <summary>
        /// Holds the same config object the base class receives, typed to the dynamic limits
        /// interface so the extra values can be reached without casting.
        /// </summary>
        private IMotionParaDynamicLimitsConfig _iMotionParaConfig;
        private string _dynamicLimitsVelocity;
        private string _dynamicLimitsAcceleration;
        private string _dynamicLimitsDeceleration;
        private string _dynamicLimitsJerk;

        /// <summary>
        /// Like the base constructor, this only stores the config. The displayed values stay at
        /// their defaults until Reload runs.
        /// </summary>
        public MotionParaDynamicLimitsVM(IMotionParaDynamicLimitsConfig iMotionParaConfig) :
            base(iMotionParaConfig)
        {
            _iMotionParaConfig = iMotionParaConfig;
        }
        public override void Reload(IMotionParaConfig iMotionParaConfig)
        {
            // The argument must implement IMotionParaDynamicLimitsConfig. Otherwise the cast gives
            // null and InitValue fails on its first access. Both this class's and the base class's
            // references are replaced, so the base setters write to the new config too.
            MotionParaConfig = iMotionParaConfig;
            MotionParaDynamicLimitsConfig = iMotionParaConfig as IMotionParaDynamicLimitsConfig;
            InitValue();
        }
        /// <summary>
        /// This load replaces the base class's one, because Reload here does not call the base
        /// version. As a result, the base step that writes a fixed error deceleration when quick
        /// stop is on does not run. ErrorDeceleration is set before IsQuickStop, and if quick stop
        /// turns off, its setter re-reads the deceleration from the config.
        /// </summary>
        private void InitValue()
        {
            ErrorDeceleration = MotionParaDynamicLimitsConfig.ErrorDeceleration.ToString();
            SelectRampType = MotionParaDynamicLimitsConfig.VelocityRampType;
            IsQuickStop = (MotionParaDynamicLimitsConfig.IsQuickStop == QuickStopType.ON);
            // ToString uses the current culture, which matches the current-culture double.TryParse
            // in the setters, so the text round-trips.
            DynamicLimitsVelocity = MotionParaDynamicLimitsConfig.DynamicLimitsVelocity.ToString();
            DynamicLimitsAcceleration = MotionParaDynamicLimitsConfig.DynamicLimitsAcceleration.ToString();
            DynamicLimitsDeceleration = MotionParaDynamicLimitsConfig.DynamicLimitsDeceleration.ToString();
            DynamicLimitsJerk = MotionParaDynamicLimitsConfig.DynamicLimitsJerk.ToString();
        }

        public IMotionParaDynamicLimitsConfig MotionParaDynamicLimitsConfig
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

        public string DynamicLimitsVelocity
        {
            set
            {
                // For example, "1500" updates both the text and the config, while "15x" updates
                // only the text and ValidateDynamicLimitsVelocity then reports it.
                Set(ref _dynamicLimitsVelocity, value);
                if(!string.IsNullOrEmpty(value))
                {
                    double newValue = 0;
                    if(double.TryParse(value,out newValue))
                    {
                        MotionParaDynamicLimitsConfig.DynamicLimitsVelocity = newValue;
                    }
                }
            }
            get { return _dynamicLimitsVelocity; }
        }

        /// <summary>
        /// Zero and negative values pass; only empty and unparseable text is rejected.
        /// </summary>
        [PropertyValidate(nameof(DynamicLimitsVelocity))]
        public string ValidateDynamicLimitsVelocity(string newValue)
        {
            if (String.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            double tempVelocity = 0;
            if (!double.TryParse(newValue, out tempVelocity))
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }

            return string.Empty;
        }

        /// <summary>
        /// Read through to the config on each get, with no change notification of its own.
        /// </summary>
        public string DynamicLimitsVelocityTooltip
        {
            get { return MotionParaDynamicLimitsConfig.DynamicLimitsVelocityTooltip; }
        }

        /// <summary>
        /// Same text-then-config order as DynamicLimitsVelocity.
        /// </summary>
        public string DynamicLimitsAcceleration
        {
            set
            {
                Set(ref _dynamicLimitsAcceleration, value);
                if (!string.IsNullOrEmpty(value))
                {
                    double newValue = 0;
                    if (double.TryParse(value, out newValue))
                    {
                        MotionParaDynamicLimitsConfig.DynamicLimitsAcceleration = newValue;
                    }
                }
            }
            get { return _dynamicLimitsAcceleration; }
        }

        /// <summary>
        /// Same checks as the velocity validator.
        /// </summary>
        [PropertyValidate(nameof(DynamicLimitsAcceleration))]
        public string ValidateDynamicLimitsAcceleration(string newValue)
        {
            if (String.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            double tempAcceleration = 0;
            if (!double.TryParse(newValue, out tempAcceleration))
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }

            return string.Empty;
        }
        public string DynamicLimitsAccelerationTooltip
        {
            get { return MotionParaDynamicLimitsConfig.DynamicLimitsAccelerationTooltip; }
        }

        /// <summary>
        /// Same text-then-config order as DynamicLimitsVelocity.
        /// </summary>
        public string DynamicLimitsDeceleration
        {
            set
            {
                Set(ref _dynamicLimitsDeceleration, value);
                if (!string.IsNullOrEmpty(value))
                {
                    double newValue = 0;
                    if (double.TryParse(value, out newValue))
                    {
                        MotionParaDynamicLimitsConfig.DynamicLimitsDeceleration = newValue;
                    }
                }
            }
            get { return _dynamicLimitsDeceleration; }
        }

        /// <summary>
        /// Same checks as the velocity validator.
        /// </summary>
        [PropertyValidate(nameof(DynamicLimitsDeceleration))]
        public string ValidateDynamicLimitsDeceleration(string newValue)
        {
            if (String.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            double tempDeceleration = 0;
            if (!double.TryParse(newValue, out tempDeceleration))
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }

            return string.Empty;
        }

        public string DynamicLimitsDecelerationTooltip
        {
            get { return MotionParaDynamicLimitsConfig.DynamicLimitsDecelerationTooltip; }
        }

        /// <summary>
        /// Same text-then-config order as DynamicLimitsVelocity.
        /// </summary>
        public string DynamicLimitsJerk
        {
            set
            {
                Set(ref _dynamicLimitsJerk, value);
                if (!string.IsNullOrEmpty(value))
                {
                    double newValue = 0;
                    if (double.TryParse(value, out newValue))
                    {
                        MotionParaDynamicLimitsConfig.DynamicLimitsJerk = newValue;
                    }
                }
            }
            get { return _dynamicLimitsJerk; }
        }

        /// <summary>
        /// Same checks as the velocity validator.
        /// </summary>
        [PropertyValidate(nameof(DynamicLimitsJerk))]
        public string ValidateDynamicLimitsJerk(string newValue)
        {
            if (String.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            double tempJerk = 0;
            if (!double.TryParse(newValue, out tempJerk))
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }

            return string.Empty;
        }

        public string DynamicLimitsJerkTooltip
        {
            get { return MotionParaDynamicLimitsConfig.DynamicLimitsJerkTooltip; }
        }
    }
}
