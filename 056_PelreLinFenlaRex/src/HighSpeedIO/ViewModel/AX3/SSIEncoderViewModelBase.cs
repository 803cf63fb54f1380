using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.HighSpeedIO.Model;
using GalaSoft.MvvmLight.Command;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class SSIEncoderViewModelBase : ValidatableObservableObject
    {
        protected ISSIEncoderConfig _ssiEncoder;
        protected SSIEncoderType _ssiEncoderType;
        protected UInt16[] _clockFrequencyRange;
        protected UInt16? _databitsMultiTurns;
        protected UInt16? _databitsSingleTurns;
        protected string _databitsSingleTurnsScopeTooltip;
        protected string _databitsMultiTurnsScopeTooltip;


        protected string _clockPauseTimeTooltip;
        protected string _clockFrequencyTooltip;
        protected string _databitsMultiTurnsTooltip;
        protected string _databitsSingleTurnsTooltip;

        protected bool _isOnline;

        public SSIEncoderViewModelBase(ISSIEncoderConfig ssiEncoder)
        {
            _ssiEncoder = ssiEncoder;
            // Initialize assigns through the property setters, which write each value back to the
            // model and run validation and tooltip updates. The model must therefore be set before
            // this call.
            Initialize();
        }

        protected void Initialize()
        {
            // Bit counts are assigned before tooltips so UpdateTooltip runs on each setter with
            // both values present once the second one is set.
            SSIEncoderType = SSIEncoderModel.SSIEncoderType;


            DatabitsMultiTurns = SSIEncoderModel.DatabitsMultiTurns;
            DatabitsSingleTurns = SSIEncoderModel.DatabitsSingleTurns;
            

            ClockFrequencyTooltip = SSIEncoderModel.ClockFrequencyTooltip;
            ClockPauseTimeTooltip = SSIEncoderModel.ClockPauseTimeTooltip;
            DatabitsMultiTurnsTooltip = SSIEncoderModel.DatabitsMultiTurnsTooltip;
            DatabitsSingleTurnsTooltip = SSIEncoderModel.DatabitsSingleTurnsTooltip;
            ClockFrequencyRange = SSIEncoderModel.ClockFrequencyRange;


        }

        public ISSIEncoderConfig SSIEncoderModel
        {
            get { return _ssiEncoder; }
        }

        public SSIEncoderType SSIEncoderType
        {
            get
            {
                return _ssiEncoderType;
            }
            set
            {
                Set<SSIEncoderType>(ref _ssiEncoderType, value);
                SSIEncoderModel.SSIEncoderType = value;
            }
        }


        public UInt16[] ClockFrequencyRange
        {

            get
            {
                return _clockFrequencyRange;
            }
            set
            {
                Set<UInt16[]>(ref _clockFrequencyRange, value);
            }
        }

        public UInt16? DatabitsMultiTurns
        {
            get
            {
                return _databitsMultiTurns;
            }
            set
            {
                Set<UInt16?>(ref _databitsMultiTurns, value);
                // A null means the field is empty; the model keeps its last value, and the empty
                // state is reported by validation instead.
                if (value != null)
                {
                    SSIEncoderModel.DatabitsMultiTurns = (ushort)value;
                }
                // Changing one bit count can make the other field valid or invalid, so the partner
                // is revalidated against its stored value and a change is raised for it to refresh
                // its error display.
                ValidateProperty(nameof(DatabitsSingleTurns), _databitsSingleTurns);
                RaisePropertyChanged(nameof(DatabitsSingleTurns));
                UpdateTooltip();
            }
        }
        public UInt16? DatabitsSingleTurns
        {
            get
            {
                return _databitsSingleTurns;
            }
            set
            {
                Set<UInt16?>(ref _databitsSingleTurns, value);
                if (value != null)
                {
                    SSIEncoderModel.DatabitsSingleTurns = (ushort)value;
                }
              
                // Same cross-field revalidation as the multi-turn setter; without it a stale
                // "exceeds" error would stay on the other field.
                ValidateProperty(nameof(DatabitsMultiTurns), _databitsMultiTurns);
                RaisePropertyChanged(nameof(DatabitsMultiTurns));
                UpdateTooltip();
            }
        }

        public virtual string DatabitsSingleTurnsScopeTooltip
        {
            get
            {
                return _databitsSingleTurnsScopeTooltip;
            }
            set
            {
                Set<string>(ref _databitsSingleTurnsScopeTooltip, value);
            }
        }
        public virtual string DatabitsMultiTurnsScopeTooltip
        {
            get
            {
                return _databitsMultiTurnsScopeTooltip;
            }
            set
            {
                Set<string>(ref _databitsMultiTurnsScopeTooltip, value);
            }
        }

        public virtual void UpdateTooltip()
        {
            // The base class shows the full 16-bit range for both fields. Derived classes with a
            // combined bit limit override this method.
            DatabitsSingleTurnsScopeTooltip = string.Format(CultureInfo.InvariantCulture, Resources.TURN_VALUE_SCOPE, ushort.MaxValue);
            DatabitsMultiTurnsScopeTooltip = string.Format(CultureInfo.InvariantCulture, Resources.TURN_VALUE_SCOPE, ushort.MaxValue);


        }

        public string ClockPauseTimeTooltip
        {
            get
            {
                return _clockPauseTimeTooltip;
            }
            set
            {
                Set<string>(ref _clockPauseTimeTooltip, value);
            }
        }
        public string ClockFrequencyTooltip
        {
            get
            {
                return _clockFrequencyTooltip;
            }
            set
            {
                Set<string>(ref _clockFrequencyTooltip, value);
            }
        }
        public string DatabitsMultiTurnsTooltip
        {
            get
            {
                return _databitsMultiTurnsTooltip;
            }
            set
            {
                Set<string>(ref _databitsMultiTurnsTooltip, value);
            }
        }
        public string DatabitsSingleTurnsTooltip
        {
            get
            {
                return _databitsSingleTurnsTooltip;
            }
            set
            {
                Set<string>(ref _databitsSingleTurnsTooltip, value);
            }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set { Set<bool>(ref _isOnline, value); }
        }

        internal virtual void Reload()
        {
            Initialize();
        }

        #region DataValidation
        /// <summary>
        /// These base checks carry no PropertyValidate attribute; derived classes override them and
        /// add the attribute.
        /// </summary>
        public virtual string ValidateDatabitsMultiTurns(ushort? newValue)
        {
            if (newValue == null)
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }
            return String.Empty;
        }
        public virtual string ValidateDatabitsSingleTurns(ushort? newValue)
        {
            if (newValue == null)
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }
            return String.Empty;
        }
        #endregion
    }
    /// <summary>
    /// Editor for other controllers: clock values are free numeric entries checked only for being
    /// non-empty.
    /// </summary>
    public class SSIEncoderGeneralVM : SSIEncoderViewModelBase
    {
        #region Attributes
        protected UInt16? _clockFrequency;
        protected UInt16? _clockPauseTime;

        #endregion

        public SSIEncoderGeneralVM(ISSIEncoderConfig ssiEncoder)
          : base(ssiEncoder)
        {
            // Clock values are loaded here rather than in Initialize, so Reload is overridden below
            // to refresh them for this class.
            ClockFrequency = SSIEncoderModel.ClockFrequency;
            ClockPauseTime = SSIEncoderModel.ClockPauseTime;

        }

        internal override void Reload()
        {
            base.Reload();
            ClockFrequency = SSIEncoderModel.ClockFrequency;
            ClockPauseTime = SSIEncoderModel.ClockPauseTime;
        }


        #region Properties
        public ushort? ClockFrequency
        {
            get
            {
                return _clockFrequency;
            }
            set
            {
                Set<UInt16?>(ref _clockFrequency, value);
                if (value != null)
                {
                    SSIEncoderModel.ClockFrequency = (ushort)value;
                }
            }
        }
        public ushort? ClockPauseTime
        {
            get
            {
                return _clockPauseTime;
            }
            set
            {
                Set<UInt16?>(ref _clockPauseTime, value);
                if (value != null)
                {
                    SSIEncoderModel.ClockPauseTime = (ushort)value;
                }
            }
        }
       

      
        #endregion

        #region DataValidation
        [PropertyValidate(nameof(ClockFrequency))]
        public virtual string ValidateClockFrequency(ushort? newValue)
        {
            if (newValue == null)
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            return String.Empty;

        }

        [PropertyValidate(nameof(ClockPauseTime))]
        public virtual string ValidateClockPauseTime(ushort? newValue)
        {
            if (newValue == null)
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            return String.Empty;
        }

        [PropertyValidate(nameof(DatabitsMultiTurns))]
        public override string ValidateDatabitsMultiTurns(ushort? newValue)
        {
            return base.ValidateDatabitsMultiTurns(newValue);
        }
        [PropertyValidate(nameof(DatabitsSingleTurns))]
        public override string ValidateDatabitsSingleTurns(ushort? newValue)
        {
            return base.ValidateDatabitsSingleTurns(newValue);
        }

        #endregion

    }
    /// <summary>
    /// Editor for controllers whose config implements IHighSpeedIOConfig3: clock values come from
    /// enum choice lists, and single-turn plus multi-turn bits may not exceed 32.
    /// </summary>
    public class SSIEncoderGeneralVM2 : SSIEncoderViewModelBase
    {
        private const int MaxTurnValue = 32;

        #region Attributes
        protected ObservableCollection<String> _clockFrequencyValues;
        protected ObservableCollection<String> _clockPauseTimeValues;
        protected String _clockFrequency;
        protected String _clockPauseTime;

        #endregion
        public SSIEncoderGeneralVM2(ISSIEncoderConfig ssiEncoder) : base(ssiEncoder)
        {
            InitializeClockSettings();
        }
        #region Properties
        protected void InitializeClockSettings()
        {
            _clockFrequencyValues = new ObservableCollection<string>();
            // The choice list holds the numeric values of the ClockFrequency enum, as invariant
            // integer text, so the setter's Enum.TryParse reads them back as numbers.
            foreach (int val in Enum.GetValues(typeof(ClockFrequency)))
            {
                _clockFrequencyValues.Add(val.ToString());
            }

            _clockPauseTimeValues = new ObservableCollection<string>();
            foreach (int val in Enum.GetValues(typeof(ClockPauseTime)))
            {
                _clockPauseTimeValues.Add(val.ToString());
            }

            // Invariant formatting keeps the text matching the list entries in every UI culture.
            ClockFrequency = SSIEncoderModel.ClockFrequency.ToString(CultureInfo.InvariantCulture);
            ClockPauseTime = SSIEncoderModel.ClockPauseTime.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// The base Reload only runs Initialize, so the clock lists and selections are rebuilt here
        /// as well.
        /// </summary>
        internal override void Reload()
        {
            Initialize();
            InitializeClockSettings();
        }

        public ObservableCollection<String> ClockFrequencyValues
        {
            get { return _clockFrequencyValues; }

        }
        public ObservableCollection<String> ClockPauseTimeValues
        {
            get { return _clockPauseTimeValues; }

        }
    
        public String ClockFrequency
        {
            get
            {
                return _clockFrequency;
            }
            set
            {
                Set<String>(ref _clockFrequency, value);
                ClockFrequency clockFrequency;
                // A name such as "Foo" and any integer text both parse, so IsDefined is also
                // required; otherwise an undefined number would be written to the model. Text that
                // fails either check stays in the view model only and is reported by
                // ValidateClockFrequency.
                if (Enum.TryParse(value, out clockFrequency) && Enum.IsDefined(typeof(ClockFrequency), clockFrequency))
                {
                    // The model is written only on a real change, so reselecting the same value
                    // does not modify the configuration.
                    if (SSIEncoderModel.ClockFrequency != (ushort)clockFrequency)
                    {
                        SSIEncoderModel.ClockFrequency = (ushort)clockFrequency;

                    }
                }
            }
        }
        public String ClockPauseTime
        {
            get
            {
                return _clockPauseTime;
            }
            set
            {
                Set<String>(ref _clockPauseTime, value);
                ClockPauseTime clockPauseTime;
                // Same parse-and-define rule as ClockFrequency. An invalid entry is kept for
                // display but never written to the model.
                if (Enum.TryParse(value, out clockPauseTime) && Enum.IsDefined(typeof(ClockPauseTime), clockPauseTime))
                {
                    if (SSIEncoderModel.ClockPauseTime != (ushort)clockPauseTime)
                    {
                        SSIEncoderModel.ClockPauseTime = (ushort)clockPauseTime;
                    }
                }
            }
        }
        public override void UpdateTooltip()
        {
            UpdateSingleTurnsTooltip();
            UpdateMultiTurnsTooltip();
        }

        private void UpdateSingleTurnsTooltip()
        {
            // A lifted comparison with null is false, so a null value falls through to the next
            // branch, which shows the full 32-bit range.
            if (DatabitsMultiTurns > MaxTurnValue)
            {
                DatabitsSingleTurnsScopeTooltip = string.Format(CultureInfo.InvariantCulture, Resources.SSI_ENCODER_SETTING_BITS_EXCEED_MAX, MaxTurnValue);
            }
            else if (DatabitsMultiTurns == null)
            {
                DatabitsSingleTurnsScopeTooltip = string.Format(CultureInfo.InvariantCulture, Resources.TURN_VALUE_SCOPE, MaxTurnValue);
            }
            else
            {
                // Remaining room for single-turn bits. Example: 12 multi-turn bits leaves 32 - 12
                // = 20. This runs only when the multi-turn value is non-null and at most 32, so
                // the result is never negative.
                DatabitsSingleTurnsScopeTooltip = string.Format(CultureInfo.InvariantCulture, Resources.TURN_VALUE_SCOPE, MaxTurnValue - DatabitsMultiTurns);
            }
        }
        private void UpdateMultiTurnsTooltip()
        {
            // Uses the literal 32, which must stay equal to MaxTurnValue for both tooltips to
            // agree.
            if (DatabitsSingleTurns > 32)
            {
                DatabitsMultiTurnsScopeTooltip = string.Format(CultureInfo.InvariantCulture, Resources.SSI_ENCODER_SETTING_BITS_EXCEED_MAX, MaxTurnValue);

            }
            else if (DatabitsSingleTurns == null)
            {
                DatabitsMultiTurnsScopeTooltip = string.Format(CultureInfo.InvariantCulture, Resources.TURN_VALUE_SCOPE, MaxTurnValue);
            }
            else
            {
                // Example: 16 single-turn bits leaves 32 - 16 = 16 for multi-turn bits.
                DatabitsMultiTurnsScopeTooltip = string.Format(CultureInfo.InvariantCulture, Resources.TURN_VALUE_SCOPE, MaxTurnValue - DatabitsSingleTurns);
            }
        }

        #endregion
        #region DataValidation
        [PropertyValidate(nameof(ClockFrequency))]
        public string ValidateClockFrequency(string newValue)
        {
            ClockFrequency clockFrequency;
            if (!Enum.TryParse(newValue, out clockFrequency) || !Enum.IsDefined(typeof(ClockFrequency), clockFrequency))
            {
                return Resources.SSI_ENCODER_SETTING_INVALID_VALUE;

            }

            return String.Empty;

        }

        [PropertyValidate(nameof(ClockPauseTime))]
        public string ValidateClockPauseTime(string newValue)
        {
            ClockPauseTime clockPauseTime;
            if (!Enum.TryParse(newValue, out clockPauseTime) || !Enum.IsDefined(typeof(ClockPauseTime), clockPauseTime))
            {
                return Resources.SSI_ENCODER_SETTING_INVALID_VALUE;

            }

            return String.Empty;

        }

        [PropertyValidate(nameof(DatabitsMultiTurns))]
        public override string ValidateDatabitsMultiTurns(ushort? newValue)
        {
            var errorMsg = base.ValidateDatabitsMultiTurns(newValue);
            if (errorMsg == String.Empty)
            {
                // With newValue non-null, a null _databitsSingleTurns makes the lifted sum null
                // and the comparison false, so an empty partner field alone never trips the limit.
                // Example: 20 single-turn bits plus 13 multi-turn bits gives 33, which exceeds 32.
                if (_databitsSingleTurns + newValue > MaxTurnValue)
                {
                    return string.Format(Resources.SSI_ENCODER_SETTING_BITS_EXCEED_MAX, MaxTurnValue);
                }
                return String.Empty;
            }
            return errorMsg;
        }
        [PropertyValidate(nameof(DatabitsSingleTurns))]
        public override string ValidateDatabitsSingleTurns(ushort? newValue)
        {
            var errorMsg = base.ValidateDatabitsSingleTurns(newValue);
            if (errorMsg == String.Empty)
            {
                // Mirror of the multi-turn check. Both fields are validated against the same
                // 32-bit total, so either one can carry the error message.
                if (_databitsMultiTurns + newValue > MaxTurnValue)
                {
                    return string.Format(Resources.SSI_ENCODER_SETTING_BITS_EXCEED_MAX, MaxTurnValue);
                }
                return String.Empty;
            }
            return errorMsg;
        }
        #endregion

    }

    public class AX3SsiEncoderVM : SSIEncoderVM
    {
        #region Constructor
        public AX3SsiEncoderVM(IHighSpeedIOConfig highSpeedIOConfig) : base(highSpeedIOConfig)
        {

        }
        protected override void OnProjectStructureTransactionCompleted(object sender, PELTELOR.ElreVia.Core.Objects.PSChangedEventArgs e)
        {
            if (_highSpeedIOConfig.OnPSTransactionCompleted(sender, e))
            {
                // The handler unsubscribes itself after the first transaction it accepts, so later
                // project changes do not reload this view model.
                Reload();
                ProjectTreeService.Instance.ProjectStructureTransactionCompleted -= OnProjectStructureTransactionCompleted;
            }
        }
        #endregion



    }
    /// <summary>
    /// To Create viewModel
    /// </summary>
    public class SsiEncoderGeneralViewModelCreator
    {
        protected SsiEncoderGeneralViewModelCreator() { }

        /// <summary>
        /// 建立ViewModel，若是屬於AX3.3 的 Controller類別則建立SSIEncoderGeneralVM2，否則建立SSIEncoderGeneralVM
        /// </summary>
        public static SSIEncoderViewModelBase Create(IHighSpeedIOConfig highSpeedIOConfig, ISSIEncoderConfig model)
        {
            // The config's interface type alone decides which editor is built.
            if (highSpeedIOConfig is IHighSpeedIOConfig3)
            {
                return new SSIEncoderGeneralVM2(model);
            }
            else
            {
                return new SSIEncoderGeneralVM(model);
            }
        }
    }
}
