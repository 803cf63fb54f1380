using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using System;
using GalaSoft.MvvmLight.Command;
using PelreLin.FenlaRex.ControlLib.Converter;
using PelreLin.FenlaRex.ControlLib.Utility;
using System.Windows;
using System.Windows.Controls;
using PELTELOR.ElreVia.InputAssistant;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Compiler;

namespace PelreLin.FenlaRex.SoftMotionAxis.FreeEncoder.ViewModel
{
    /// <summary>
    /// View model for the encoder standard type page; its setters write changed values straight
    /// through to the config object.
    /// </summary>
    public class EncoderStandardTypeVM : ValidatableViewModelBase
    {
        #region Fields
        private IEncoderStanTypeConfig _encoderStanTypeConfig;
        private ITransMechConfig _transMechConfig;
        private InputAssistant _inputAssistant;

        private AxisType _selectAxisType;
        private string _moduloValue;
        /// <summary>
        /// Equals 2^31, one more than the largest DINT.
        /// </summary>
        private const double intMaxInDouble = 2147483648.0;
        /// <summary>
        /// precion of compare integer
        /// </summary>
        public const double Integer_Precision = 1e-15;

        private ushort? _singleTurn;

        private ushort? _multipleTurns;
        private bool _isOnline;

        private RelayCommand _mappingButtonClickCommand;
        private RelayCommand _clearButtonClickCommand;

        private bool _isDataSourceEmpty = true;
        private string _dataSource;
        private string _dataSourceToolTip;
        #endregion

        /// <summary>
        /// constructors
        /// </summary>
        /// <param name="encoderStanTypeConfig"></param>
        /// <param name="transMechConfig"></param>
        /// <param name="inputAssistant"></param>
        public EncoderStandardTypeVM(IEncoderStanTypeConfig encoderStanTypeConfig,
                             ITransMechConfig transMechConfig,InputAssistant inputAssistant)
        {
            _encoderStanTypeConfig = encoderStanTypeConfig;
            _transMechConfig = transMechConfig;
            _inputAssistant = inputAssistant;
            InitValue();
        }

        public void Reload(IEncoderStanTypeConfig _encoderTypeConfig)
        {
            this.EncoderStanTypeConfig = _encoderTypeConfig;
            InitValue();
        }

        /// <summary>
        /// Loads the fields first and then sends them through the setters, so the bindings and
        /// tooltip are refreshed; the setters see equal values and do not write back to the config.
        /// </summary>
        public void InitValue()
        {
            _selectAxisType = EncoderStanTypeConfig.AxisType;
            _moduloValue = EncoderStanTypeConfig.ModuloValue.ToString();
            _singleTurn = EncoderStanTypeConfig.SingleTurn;
            _multipleTurns = EncoderStanTypeConfig.MultipleTurns;
            _dataSource = EncoderStanTypeConfig.DataSourceVarName;

            SelectAxisType = _selectAxisType;
            ModuloValue = _moduloValue;
            SingleTurn = _singleTurn;
            MultipleTurns = _multipleTurns;
            DataSource = _dataSource;
        }

        #region Propertys
        /// <summary>
        /// IEncoderStanTypeConfig
        /// </summary>
        public IEncoderStanTypeConfig EncoderStanTypeConfig
        {
            get
            {
                return _encoderStanTypeConfig;
            }
            set
            {
                _encoderStanTypeConfig = value;
            }
        }

        /// <summary>
        /// select type
        /// </summary>
        public AxisType SelectAxisType
        {
            get
            {
                return _selectAxisType;
            }
            set
            {
                if (!_selectAxisType.Equals(value))
                {
                    EncoderStanTypeConfig.AxisType = value;
                }
                Set(ref _selectAxisType, value);
                RaisePropertyChanged("SelectAxisType");
                // Assigning the modulo to itself makes its validation run again, because the rule
                // depends on the axis type.
                this.ModuloValue = this.ModuloValue;
            }
        }

        /// <summary>
        /// Modulo
        /// </summary>
        public string ModuloValue
        {
            get
            {
                return _moduloValue;
            }
            set
            {
                double result;
                // Only text that parses and has changed reaches the config; text that does not
                // parse is still stored locally so validation can report it. _moduloValue must not
                // be null here.
                if (!string.IsNullOrEmpty(value) && double.TryParse(value, out result) && !_moduloValue.Equals(value))
                {
                    EncoderStanTypeConfig.ModuloValue = result;
 
                }
                Set(ref _moduloValue, value);
                RaisePropertyChanged("ModuloValue");
            }
        }

        [PropertyValidate("ModuloValue")]
        public virtual string ValidateModuloValue(string newValue)
        {

            if (string.IsNullOrEmpty(newValue))
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            string result = string.Empty;
            double d;
            if (!double.TryParse(newValue, out d))
            {
                return Resources.DOUBLE_VALUE_SCOPE;
            }
            // Rejects zero and negative values, since only values greater than double.Epsilon
            // pass.
            if (d.CompareTo(double.Epsilon) <= 0)
            {
                return Resources.ERROR_MSG_VALUE_POSITIVE;
            }
            if (this.SelectAxisType == AxisType.RotaryAxis)
            {
                // Example: with modulo 360, denominator 1 and numerator 1000, num3 is 360 and
                // num3/num is 0.36, so it passes the 2^31 limit; it then has to be integral.
                double num3 = d * this._transMechConfig.RatioTechUnitsDenom;
                if (((double)(num3 / ((double)this._transMechConfig.RatioTechUnitsNum))) >= 2147483648.0)
                {
                    result = Resources.INVALID_PERIOD_RATIO;
                    return result;
                }
                if (!this.IsInteger(num3))
                {
                    result = Resources.PERIOD_TIMES_DWRATIOTECHUNITS_NOT_INTEGRAL;
                }
                else
                {
                    long d0;
                    long d1;
                    // Runs only when num3 is integral; its returned message becomes the validation
                    // result.
                    result = PelreLin.FenlaRex.ControlLib.Utility.Utility.CheckPureScaleFactor(this._transMechConfig.RatioTechUnitsNum, this._transMechConfig.RatioTechUnitsDenom, out d0, out d1);
                }
            }

            return result;
        }

        private bool IsInteger(double f)
        {
            // Relative rather than absolute tolerance, so large values are not rejected because of
            // floating-point rounding.
            return (Math.Abs((double)(f - Math.Round(f))) <= (Integer_Precision * Math.Abs(f)));
        }

        public string ModuloTooltip
        {
            get
            {
                return EncoderStanTypeConfig.ModuloTooltip;
            }
        }

        /// <summary>
        /// Single Turn
        /// </summary>
        public ushort? SingleTurn
        {
            get
            {
                return _singleTurn;
            }
            set
            {
                // Null is kept locally so ValidateSingleTurn can report it, but it is never
                // written to the config.
                if (value != null && !_singleTurn.Equals(value))
                {
                    EncoderStanTypeConfig.SingleTurn = value.Value;
                }

                Set(ref _singleTurn, value);
                RaisePropertyChanged("SingleTurn");
            }
        }

        [PropertyValidate("SingleTurn")]
        public string ValidateSingleTurn(ushort? newValue)
        {
            if (newValue == null)
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            return string.Empty;
        }

        public ushort WORDMaxValue
        {
            get
            {
                return ushort.MaxValue;
            }
        }

        public ushort WORDMinValue
        {
            get
            {
                return ushort.MinValue;
            }
        }

        public string SingleTurnTooltip
        {
            get
            {
                return EncoderStanTypeConfig.SingleTurnTooltip;
            }
        }

        /// <summary>
        /// Multiple Turn
        /// </summary>
        public ushort? MultipleTurns
        {
            get
            {
                return _multipleTurns;
            }
            set
            {
                // As with SingleTurn, null stays local and only non-null changes reach the config.
                if (value != null && !_multipleTurns.Equals(value))
                {
                    EncoderStanTypeConfig.MultipleTurns = value.Value;
                }

                Set(ref _multipleTurns, value);
                RaisePropertyChanged("MultipleTurns");
            }
        }

        [PropertyValidate("MultipleTurns")]
        public string ValidateMultipleTurns(ushort? newValue)
        {
            if (newValue == null)
            {
                return Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            return string.Empty;
        }

        public string MultipleTurnsTooltip
        {
            get
            {
                return EncoderStanTypeConfig.MultipleTurnsTooltip;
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
                Set(ref _isOnline, value);
                RaisePropertyChanged("IsOnline");
            }
        }

        public bool IsDataSourceEmpty
        {
            get
            {
                return _isDataSourceEmpty;
            }
            set
            {
                Set(ref _isDataSourceEmpty, value);
                RaisePropertyChanged("IsDataSourceEmpty");
            }
        }

        public RelayCommand MappingButtonClickCommand
        {
            get
            {
                return _mappingButtonClickCommand ?? (_mappingButtonClickCommand = new RelayCommand(OnMappingButtonClickCommand));
            }
        }

        private void OnMappingButtonClickCommand()
        {
            try
            {
                string dataSourceText;
                var categories = _inputAssistant.CreateVariableRefInputCategory(); 
                // No owner window is passed to the dialog.
                var selectProgram = _inputAssistant.InvokeInputAssistant(categories, null, out dataSourceText);

                // Returns on cancel, leaving the current data source unchanged.
                if (string.IsNullOrEmpty(selectProgram))
                {
                    return;
                }
                // The view shows the bare variable text, while the config stores the
                // object-qualified name.
                this.DataSource = dataSourceText;
                this._encoderStanTypeConfig.DataSourceVarName = selectProgram;
                IsDataSourceEmpty = false;
            }
            catch (Exception)
            {
            }
        }

        public RelayCommand ClearButtonClickCommand
        {
            get
            {
                return _clearButtonClickCommand ?? (_clearButtonClickCommand = new RelayCommand(OnClearButtonClickCommand));
            }
        }

        private void OnClearButtonClickCommand()
        {
            try
            {
                this.DataSource = string.Empty;
                _encoderStanTypeConfig.DataSourceVarName = string.Empty;
                IsDataSourceEmpty = true;
            }
            catch (Exception)
            {
            }
        }

        public string DataSource
        {
            get
            {
                return _dataSource;
            }
            set
            {
                // _dataSource must be non-null here; Equals throws on a null field.
                if (!_dataSource.Equals(value))
                {
                    Set(ref _dataSource, value);
                }

                RaisePropertyChanged("DataSource");
                // Kept in sync with the value on every assignment, including repeats of the same
                // value.
                IsDataSourceEmpty = string.IsNullOrEmpty(value);
                this.DataSourceToolTip = value;
            }
        }

        public string DataSourceToolTip
        {
            get
            {
                return _dataSourceToolTip;
            }
            set
            {
                Set(ref _dataSourceToolTip, value);
            }
        }
        #endregion
    }
}
