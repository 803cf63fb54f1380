/*
 * View models for a free encoder axis. EncoderAxisBasicParamVM reflects encoder type, axis type,
 * position period, tooltip and pulse-encoder filter level from IFreeEncoderAxisConfig and
 * IHighSpeedCounter, and writes each change straight back to them. The position period is kept as
 * text so that any input can be shown and validated, but it reaches the config only when it parses
 * as a double. EncoderAxisVM combines this view model with a TransMechVM over the same config.
 * When the config raises OnTransMechChanged, it re-assigns the position period so the linear-axis
 * checks run again against the new scaling ratio.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.ControlLib.ViewModel;
using PelreLin.FenlaRex.HighSpeedIO.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using GalaSoft.MvvmLight;
using System;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    using Resources = PelreLin.FenlaRex.ControlLib.Resources; // 042's strings (the texts this view model shows)
    public class EncoderAxisBasicParamVM : ValidatableViewModelBase
    {
        #region Fields
        private readonly IFreeEncoderAxisConfig _freeEncoderAxisConfig;
        private readonly IHighSpeedCounter _counterConfig;

        private EncoderType _selectEncoderType;
        private AxisType _selectAxisType;
        private string _fPositionPeriod;
        /// <summary>
        /// The value is 2^31 as a double. On a linear axis, period × denominator ÷ numerator must
        /// stay below it.
        /// </summary>
        private const double intMaxInDouble = 2147483648.0;

        private string _fPositionPeriodTooltip;
        private bool _isOnline;
        #endregion

        #region Constructor
        public EncoderAxisBasicParamVM(IFreeEncoderAxisConfig freeEncoderAxisConfig, IHighSpeedCounter counterConfig)
        {
            _freeEncoderAxisConfig = freeEncoderAxisConfig;
            _counterConfig = counterConfig;
            // InitValue goes through the public setters. Loading values therefore also writes the
            // same values back to the configs.
            InitValue();
        }

        private void InitValue()
        {
            // Without a counter config, the range falls back to a two-element array and the level
            // to 0. IsEncoderFilterVisible still reports false because _counterConfig is null.
            if (_counterConfig != null)
            {
                EncoderFilterLevelRange = _counterConfig.EncoderFilterLevelRange;
                PulseEncoderFilterLevel = _counterConfig.PulseEncoderFilterLevel;
            }
            else
            {
                EncoderFilterLevelRange = new ushort[2];
                PulseEncoderFilterLevel = 0;
            }

            // The period is set before the axis type. The SelectAxisType setter re-assigns
            // FPositionPeriod, which then refreshes against the loaded axis type.
            FPositionPeriod = FreeEncoderAxisConfig.PositionPeriod.ToString();
            SelectEncoderType = FreeEncoderAxisConfig.EncoderType;
            SelectAxisType = FreeEncoderAxisConfig.AxisType;
            FPositionPeriodTooltip = FreeEncoderAxisConfig.PositionPeriodTooltip;
        }
        #endregion

        #region NotifyPropertyChanged
        public IFreeEncoderAxisConfig FreeEncoderAxisConfig
        {
            get
            {
                return _freeEncoderAxisConfig;
            }
        }

        /// <summary>
        /// Re-reads every value from the configs using the same setter path as construction.
        /// </summary>
        internal void Reload()
        {
            InitValue();
        }

        public EncoderType SelectEncoderType
        {
            get
            {
                return _selectEncoderType;
            }

            set
            {
                Set<EncoderType>(ref _selectEncoderType, value);
                // The config is written even when Set found the value unchanged.
                FreeEncoderAxisConfig.EncoderType = value;
            }
        }

        public AxisType SelectAxisType
        {
            get
            {
                return _selectAxisType;
            }

            set
            {
                Set<AxisType>(ref _selectAxisType, value);
                FreeEncoderAxisConfig.AxisType = value;
                // Re-assigning the stored text raises FPositionPeriod again. Its validity depends
                // on the axis type, because only linear axes get the ratio checks.
                FPositionPeriod = _fPositionPeriod;
            }
        }

        public string FPositionPeriod
        {
            get
            {
                return _fPositionPeriod;
            }
            set
            {
                double newValue;
                // Text that is empty or not a number is still stored and displayed. The config
                // keeps its last valid number.
                if (!string.IsNullOrEmpty(value) && Double.TryParse(value, out newValue))
                {
                    FreeEncoderAxisConfig.PositionPeriod = newValue;
                }

                Set<string>(ref _fPositionPeriod, value);
                // Set raises a change only when the string differs. This explicit raise also
                // notifies on the same text, which SelectAxisType and OnTransMechChanged rely on.
                RaisePropertyChanged("FPositionPeriod");
            }
        }

        /// <summary>
        /// Returns an error message, or an empty string when the value is valid. Empty, non-numeric
        /// and non-positive values fail first; after that, only linear axes are checked further.
        /// </summary>
        [PropertyValidate("FPositionPeriod")]
        public string ValidateFPositionPeriod(string newValue)
        {
            if (string.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }
            double length;
            if(!Double.TryParse(newValue, out length))
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }

            // Anything not greater than the smallest positive double fails, so 0 and negative
            // values are rejected.
            if (length.CompareTo(Double.Epsilon) <= 0)
            {
                return Resources.ERROR_MSG_VALUE_POSITIVE;
            }
            string errorInfo = string.Empty;

            if (SelectAxisType == AxisType.LinearAxis)
            {
                // 轴长×分母
                double tmpValue = length * FreeEncoderAxisConfig.RatioTechUnitsDenom;
                // Example: length 0.5 with denominator 1000 gives 500. Dividing by a numerator of
                // 1 gives 500, which is below 2^31, so the check passes.
                if (tmpValue / FreeEncoderAxisConfig.RatioTechUnitsNum >= intMaxInDouble)
                {
                    errorInfo = Resources.INVALID_PERIOD_RATIO;
                    return errorInfo;
                }
                // With length 0.5 and denominator 3, tmpValue is 1.5. That is not integral and
                // returns the integral-product message.
                if (!Utility.IsInteger(tmpValue))
                {
                    errorInfo = Resources.PERIOD_TIMES_DWRATIOTECHUNITS_NOT_INTEGRAL;

                    return errorInfo;
                }
                else
                {
                    long redRatio;
                    long divRatio;
                    // Only the message from the scale-factor check is kept. The reduced ratio
                    // outputs are discarded.
                    errorInfo = Utility.CheckPureScaleFactor(FreeEncoderAxisConfig.RatioTechUnitsNum, FreeEncoderAxisConfig.RatioTechUnitsDenom, out redRatio, out divRatio);
                }
            }

            return errorInfo;
        }

        public string FPositionPeriodTooltip
        {
            get
            {
                return _fPositionPeriodTooltip;
            }

            set
            {
                Set<string>(ref _fPositionPeriodTooltip, value);
            }
        }

        public bool IsOnline
        {
            get
            {
                return _isOnline;
            }

            set
            {
                Set<bool>(ref _isOnline, value);
            }
        }

        #region 脉冲型编码器滤波
        /// <summary>
        /// Visible only when a counter config exists and a range array is set.
        /// </summary>
        public bool IsEncoderFilterVisible
        {
            get { return _counterConfig != null && _encodeFilterLevelRange != null; }
        }
        public ushort PulseEncoderFilterLevel
        {
            get
            {
                return _pulseEncoderFilterLevel;
            }
            set
            {
                // Without a counter config, the level is kept only in this view model.
                if (_counterConfig != null)
                {
                    _counterConfig.PulseEncoderFilterLevel = value;
                }
                Set<ushort>(ref _pulseEncoderFilterLevel, value);
            }
        }
        private ushort _pulseEncoderFilterLevel;
        protected ushort[] _encodeFilterLevelRange;
        public ushort[] EncoderFilterLevelRange
        {
            get
            {
                return _encodeFilterLevelRange;
            }
            set
            {
                Set<ushort[]>(ref _encodeFilterLevelRange, value);
            }
        }
        #endregion
        #endregion

    }

    public class EncoderAxisVM : ObservableObject
    {

        #region Constructor

        public EncoderAxisVM(IFreeEncoderAxisConfig freeEncoderAxis, IHighSpeedCounter counterConfig)
        {
            FreeEncoderAxisConfig = freeEncoderAxis;
            EncoderAxisBasicParaVM = new EncoderAxisBasicParamVM(freeEncoderAxis, counterConfig);
            // The TransMechVM is constructed and then reloaded from the same config, so it starts
            // with the current values.
            EncoderAxisTransMechVM = new TransMechVM(FreeEncoderAxisConfig);
            EncoderAxisTransMechVM.Reload(FreeEncoderAxisConfig);

            // Scaling changes from the transmission view model reach the position-period
            // validation through this config event.
            FreeEncoderAxisConfig.OnTransMechChanged += OnTransMechChanged;
        }

        #endregion
        #region NotifyPropertyChanged
        public EncoderAxisBasicParamVM EncoderAxisBasicParaVM { get; set; }
        public TransMechVM EncoderAxisTransMechVM { get; set; }
        public IFreeEncoderAxisConfig FreeEncoderAxisConfig { get; set; }

        /// <summary>
        /// Refreshes both child view models from the configs, basic parameters first.
        /// </summary>
        internal void Reload()
        {
            EncoderAxisBasicParaVM.Reload();
            EncoderAxisTransMechVM.Reload(FreeEncoderAxisConfig);
        }



        public void OnTransMechChanged(object sender, EventArgs e)
        {
            // 位置周期依赖于缩放比分母/分子,缩放比变化导致位置周期校验变化
            var positionPeriod = this.EncoderAxisBasicParaVM.FPositionPeriod;
            // Assigning the same text skips Set's notification, but the setter's explicit
            // RaisePropertyChanged still fires. The setter also writes the parsed period back to
            // the config.
            this.EncoderAxisBasicParaVM.FPositionPeriod = positionPeriod;
        }

        #endregion
    }
}
