/*
 * Binds an encoder axis's scaling and mechanism settings to an IEncoderTransMechEX model. The
 * constructor and Reload copy the model into the properties through their own setters, and each
 * setter stores the value and writes it back to the model. Changing units, gear ratio or mechanism
 * type re-assigns ScalingIncs, so its ratio validation, which reads the model's units, sees the
 * new settings. The PropertyValidate methods return an empty string for valid input and a resource
 * message otherwise.
 */
using System;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.HighSpeedIO.Model;

namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel.AX3
{
    public class EncoderAxisTransMechVM : ValidatableObservableObject
    {
        /// <summary>
        /// Each setter other than those of IsOnline and AxisName may write to this model.
        /// </summary>
        private readonly IEncoderTransMechEX _encoderTransMechEX;

        private int? _scalingIncs = 1; //IBSP2-1178 multiply by 1 avoid dividing by 0 when initial
        /// <summary>
        /// Holds the units as text, so input that does not parse can be kept and reported by
        /// ValidateScalingUnits.
        /// </summary>
        private string _scalingUnits = 1.ToString();
        private int? _scalingGearRatioNum = 1; //IBSP2-1178 multiply by 1 avoid dividing by 0 when initial
        private int? _scalingGearRatioDenom = 1; //IBSP2-1178 multiply by 1 avoid dividing by 0 when initial
        private MechanismType _selectedMechanismType;
        private bool _isOnline;
        private ReverseType _selectReverseType;
        private string _axisName;



        public EncoderAxisTransMechVM(IEncoderTransMechEX encoderTransMechEX)
        {
            _encoderTransMechEX = encoderTransMechEX;
            InitValue();
        }

        public void Reload()
        {
            InitValue();
        }

        /// <summary>
        /// Runs at construction and on Reload. It goes through the public setters, so each value it
        /// reads is written back to the model, and the mechanism type, numerator and denominator
        /// setters each re-assign ScalingIncs with the value just loaded.
        /// </summary>
        private void InitValue()
        {

            ScalingIncs = EncoderTransMechEX.ScalingIncs;
            ScalingUnits = EncoderTransMechEX.FloatingScalingUnits.ToString();
            SelectedMechanismType = EncoderTransMechEX.MechanismType;
            ScalingGearRatioNum = EncoderTransMechEX.GearRatioNum;
            ScalingGearRatioDenom = EncoderTransMechEX.GearRatioDenom;
            SelectReverseType = EncoderTransMechEX.InvertDirection ? ReverseType.ON : ReverseType.OFF;
            AxisName = EncoderTransMechEX.AxisName;
        }

        public IEncoderTransMechEX EncoderTransMechEX
        {
            get { return _encoderTransMechEX; }
        }

        public int? ScalingIncs
        {
            get { return _scalingIncs; }
            set
            {
                Set(ref _scalingIncs, value, "ScalingIncs");   //IBSP2-1244 1432  Then change scale Incs, It will have 3Decimal at online status
                // A null (an empty field) stays only in the view model, and the model keeps its
                // last integer.
                if (value != null)
                {
                    EncoderTransMechEX.ScalingIncs = value.Value;
                }
                // Raised after the model is updated on every assignment, so listeners hear of
                // ScalingIncs even when another setter re-assigns the unchanged value.
                RaisePropertyChanged("ScalingIncs");   //IBSP2-1244 1432  Then change scale Incs, It will have 3Decimal at online status
            }
        }

        [PropertyValidate("ScalingIncs")]
        public string ValidateScalingIncs(int? newValue)
        {
            // An empty value fails before the ratio check, which needs a number.
            if (newValue == null)
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }

            string result = string.Empty;

            // Units come from the model's stored FloatingScalingUnits, not from the ScalingUnits
            // text, so text that was never pushed to the model is not checked here.
            double units = Utility.CalculateFloatingScallingUnits(SelectedMechanismType, EncoderTransMechEX.FloatingScalingUnits);
            // The ratio is checked only when units, numerator and denominator are all present; if
            // any of them is null, the incs pass.
            if (ScalingUnits != null && ScalingGearRatioNum != null && ScalingGearRatioDenom != null
                && !Utilities.IsMechanismSettingValid(newValue.Value, units, ScalingGearRatioNum.Value, 1, 1, ScalingGearRatioDenom.Value))
            {
                result = Resources.ERROR_MSG_HSIO_AXIS_WRONG_RATIO_SCOPE;
            }
            return result;
        }

        public string ScalingIncsTooltip
        {
            get { return EncoderTransMechEX.ScalingIncsTooltip; }
        }

        public string ScalingUnits
        {
            get { return _scalingUnits; }
            set
            {
                Set(ref _scalingUnits, value, "ScalingUnits");   //IBSP2-1244 1432  Then change scale Incs, It will have 3Decimal at online status
                double scalingUnit;      //IBSP2-1244 1432  Then change scale Incs, It will have 3Decimal at online status
                // Only text that parses as a double and differs from the model's value is pushed.
                // For example, typing "2.5" while the model already holds 2.5 writes nothing and
                // does not re-check ScalingIncs.
                if (!string.IsNullOrEmpty(value) && double.TryParse(value, out scalingUnit) && !scalingUnit.Equals(EncoderTransMechEX.FloatingScalingUnits))
                {
                    EncoderTransMechEX.FloatingScalingUnits = scalingUnit;
                    this.ScalingIncs = this._scalingIncs; //IBSP2-1244 1432  Then change scale Incs, It will have 3Decimal at online status
                }
            }
        }

        [PropertyValidate("ScalingUnits")]
        public string ValidateScalingUnits(string newValue)
        {
            // The checks run in order: empty, not a number, then not above zero. For example,
            // "abc" gives the range message and "0" gives the positive-value message.
            if (string.IsNullOrEmpty(newValue))
            {
                return ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY;
            }
            double scalingUnit;
            if (!double.TryParse(newValue, out scalingUnit))
            {
                return string.Format(ControlLib.Resources.DOUBLE_POSITIVE_VALUE_SCOPE, double.MinValue, double.MaxValue);
            }
            
            if (scalingUnit <= 0)
            {
                return ControlLib.Resources.ERROR_MSG_VALUE_POSITIVE;
            }
            return string.Empty;
        }

        public string ScalingUnitsTooltip
        {
            get { return EncoderTransMechEX.ScalingUnitsTooltip; }
        }

        public int? ScalingGearRatioNum
        {
            get { return _scalingGearRatioNum; }
            set
            {
                Set(ref _scalingGearRatioNum, value, "ScalingGearRatioNum");
                // A null numerator is not written to the model, but ScalingIncs is still
                // re-assigned.
                if (value != null)
                {
                    EncoderTransMechEX.GearRatioNum = value.Value;
                }
                this.ScalingIncs = this._scalingIncs;
            }
        }

        /// <summary>
        /// Rejects only an empty value; whether the ratio is in range is judged by
        /// ValidateScalingIncs.
        /// </summary>
        [PropertyValidate("ScalingGearRatioNum")]
        public string ValidateScalingGearRatioNum(int? newValue)
        {
            return newValue == null ? ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY : string.Empty;
        }

        public string ScalingGearRatioNumTooltip
        {
            get { return EncoderTransMechEX.GearRatioNumTooltip; }
        }

        public int? ScalingGearRatioDenom
        {
            get { return _scalingGearRatioDenom; }
            set
            {
                Set(ref _scalingGearRatioDenom, value, "ScalingGearRatioDenom");
                if (value != null)
                {
                    EncoderTransMechEX.GearRatioDenom = value.Value;
                }
                this.ScalingIncs = this._scalingIncs;
            }
        }

        [PropertyValidate("ScalingGearRatioDenom")]
        public string ValidateScalingGearRatioDenom(int? newValue)
        {
            return newValue == null ? ControlLib.Resources.VALUE_SHOULD_NOT_BE_EMPTY : string.Empty;
        }

        public string ScalingGearRatioDenomTooltip
        {
            get { return EncoderTransMechEX.GearRatioDenomTooltip; }
        }

        public MechanismType SelectedMechanismType
        {
            get { return _selectedMechanismType; }
            set
            {
                Set(ref _selectedMechanismType, value, "SelectedMechanismType");
                
                EncoderTransMechEX.MechanismType = value;
                // Re-assigns ScalingIncs so its ratio check is redone with the newly adjusted units.
                this.ScalingIncs = this._scalingIncs;
            }
        }

        public bool IsOnline
        {
            get { return _isOnline; }
            set { Set(ref _isOnline, value, "IsOnline"); }
        }

        public ReverseType SelectReverseType
        {
            get { return _selectReverseType; }
            set
            {
                // The early return leaves the model's InvertDirection untouched when the selection
                // does not change.
                if (value.Equals(_selectReverseType))
                {
                    return;
                }
                Set(ref _selectReverseType, value,"SelectReverseType");
                EncoderTransMechEX.InvertDirection = value == ReverseType.ON;
            }
        }

        public string AxisName
        {
            get { return _axisName; }
            // Stored without change notification or a model write; InitValue is the only place it
            // is filled from the model.
            set { _axisName = value; }
        }
    }
}
