/*
 * Keeps the motor and encoder settings of a velocity axis as editable text and numbers, and
 * mirrors them into a 17-slot SDO value array that Utility reads from and writes to the drive
 * connector. The constructor builds the connector parameter components and the SDO identifiers.
 * LoadConfiguration then fills the value and config arrays and turns the scaled integers into
 * display strings. Property setters check input, mark the project through ForceProjectDirty and
 * write some slots at once. ReleaseDeviceObjectAccess writes the remaining slots from the active
 * motor type and pushes the whole array back. Input that fails a check falls back to the slot's
 * SDOParamConfig value.
 */
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Globalization;
using System.Linq;
using PelreLin.FenlaRex.CommonUtilities.UIComponents.ErrorHint;
using PelreLin.FenlaRex.Sdk.Core.Utility;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.ConfigData;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model.VelocityAxis
{
    /// <summary>
    /// Must be disposed, because it owns the encoder BoolComponent created in the constructor.
    /// </summary>
    public class VelocityAxisMotorSettingConfig : IDisposable
    {
        #region Members
        /// <summary>
        /// Supplies the device, the connector editor frame and ParentDevObjProvider.
        /// ParentDevObjProvider is the target of every SDO load and update.
        /// </summary>
        private readonly IConnectorContext _connectorContext;
        /// <summary>
        /// Read once in the constructor. Used to build the parameter provider and to check the
        /// device identification when encoder SDOs are written.
        /// </summary>
        private readonly IDeviceObject _deviceObj;
        /// <summary>
        /// Re-entrancy flag for UpdateSDOs, so that a nested call during an update returns without
        /// pushing again.
        /// </summary>
        private bool _isSDOUpdating;
        /// <summary>
        /// Divisor for the even-number check on pole counts.
        /// </summary>
        private const int DIVISOR_2 = 2;
        /// <summary>
        /// SDO identifiers built for the page GUID. They pair with _sdoParamConfigArray and
        /// _sdoValueArray in every Utility call.
        /// </summary>
        private readonly SDOIdentifier[] _sdoIdentifierArray;
        /// <summary>
        /// Motor selection IM/PM
        /// </summary>
        private uint? _motorSelectionVal;

        #region IM Parameters 
        /// <summary>
        /// The IM and PM text pair is filled from one shared MAX_OP_FREQUENCY slot. At release only
        /// the pair member of the current motor type is written back.
        /// </summary>
        private string _maxOperationFrequencyIM;
        private string _maxOperationFrequencyPM;

        /// <summary>
        /// Like the maximum frequency, rated frequency and rated voltage each share one SDO slot
        /// between the IM and PM text. Current, power, speed and pole number have separate IM and
        /// PM slots.
        /// </summary>
        private string _motorRatedFrequencyIM;
        private string _motorRatedFrequencyPM;
        private string _ratedCurrentIM;
        private string _ratedCurrentPM;
        private string _ratedPowerIM;
        private string _ratedPowerPM;
        private string _ratedVoltageIM;
        private string _ratedVoltagePM;
        private string _ratedSpeedIM;
        private string _ratedSpeedPM;

        /// <summary>
        /// Pole counts are kept as text. The IM value also sets the upper limit for the IM rated
        /// speed.
        /// </summary>
        private string _poleNumberIM;
        private string _poleNumberPM;

        #endregion // End of IM Parameters 

        #region Encoder Settings
        /// <summary>
        /// Bound to a connector parameter, not to an SDO slot. Its value decides whether the Yes
        /// encoder values or fixed defaults are written at release.
        /// </summary>
        private BoolComponent _encoderConnected;
        /// <summary>
        /// The Yes and No pairs are both loaded from the same SDO slot. Only the Yes values are
        /// copied back, and only while an encoder is connected.
        /// </summary>
        private uint? _encoderTypeSelectionYes;
        private uint? _encoderTypeSelectionNo;

        private uint? _encoderInputTypeSettingYes;
        private uint? _encoderInputTypeSettingNo;

        /// <summary>
        /// Display text. For a partial-close external encoder it holds four times the drive's pulse
        /// count.
        /// </summary>
        private string _encoderPulsesPerRevolutionYes;
        private string _encoderPulsesPerRevolutionNo;
        #endregion // End of Encoder Settings

        /// <summary>
        /// Fallback values that the mode getters return when the matching SDO slot is null.
        /// </summary>
        private uint? _velocityMode;
        private uint? _torqueMode;

        #endregion // End of Members

        #region ctor
        /// <summary>
        /// Construction order matters. The device must be fetched before the provider, and each
        /// component loads its config data right after creation so its value is ready.
        /// </summary>
        public VelocityAxisMotorSettingConfig(IConnectorContext connectorContext, string pageGuid)
        {
            // The context is kept for later SDO reads and writes.
            _connectorContext = connectorContext;
            // GetDevice(false) is used here. ForceProjectDirty uses GetDevice(true).
            _deviceObj = _connectorContext.GetDevice(false);
            var provider = new ConnectorEditorObjectProvider(_deviceObj.MetaObject.ProjectHandle, _deviceObj.MetaObject.ObjectGuid, _connectorContext.GetConnectorEditorFrame());
            // Each component reads one axis connector parameter, chosen by the numeric ID passed
            // to ConnectorParameterProvider.
            MotorTypeEnum = new EnumerationComponent<EnumerationClass>(new ConnectorParameterProvider(provider, null, Constants.AXIS_CONNECTOR_ID, 2147483658L, null));
            MotorTypeEnum.LoadConfigData();

            EncoderTypeEnum = new EnumerationComponent<EnumerationClass>(new ConnectorParameterProvider(provider, null, Constants.AXIS_CONNECTOR_ID, 2147483656L, null));
            EncoderTypeEnum.LoadConfigData();

            EncoderInputTypeEnum = new EnumerationComponent<EnumerationClass>(new ConnectorParameterProvider(provider, null, Constants.AXIS_CONNECTOR_ID, 2147483657L, null));
            EncoderInputTypeEnum.LoadConfigData();

            _encoderConnected = new BoolComponent(new ConnectorParameterProvider(provider, null, Constants.AXIS_CONNECTOR_ID, 2147483659L, null));
            _encoderConnected.LoadConfigData();

            // The identifiers come from the parent device object, so the SDOs they name belong to
            // the drive connector, not to this axis connector.
            _sdoIdentifierArray = ConfigData.ConfigData.Instance.BuildSDOArray(pageGuid, _connectorContext.ParentDevObjProvider.GetDeviceObjectToRead(null, false));
        }
        #endregion // End of ctor

        #region Method
        /// <summary>
        /// Reloads the SDO values into the text fields. It does nothing while IsSwitchMotorType is
        /// true, so edits made during a motor type switch are not overwritten by drive values.
        /// </summary>
        public void LoadConfiguration()
        {
            // IsSwitchMotorType is cleared again only by ReleaseDeviceObjectAccess.
            if (!IsSwitchMotorType)
            {
                // Fills both _sdoParamConfigArray and _sdoValueArray. The field conversion below
                // relies on the values being present.
                Utility.LoadFromSDO(_sdoIdentifierArray, _sdoParamConfigArray, _sdoValueArray, _connectorContext.ParentDevObjProvider, Constants.DRIVE_CONNECTOR_ID);
                // Runs after the load so the fields reflect the new values.
                LoadOnlySDOValueToField();
            }
        }

        /// <summary>
        /// Turns raw SDO integers into display strings. Frequencies and currents are stored in
        /// hundredths, so 5000 becomes "50.00". Voltage is stored in tenths, so 2300 becomes
        /// "230.0". Pole numbers and speeds are shown unscaled.
        /// </summary>
        private void LoadOnlySDOValueToField()
        {
            // Written straight to the backing field, so loading does not mark the project dirty.
            _motorSelectionVal = _sdoValueArray[3];
            //IM Parameters
            _poleNumberIM = _sdoValueArray[(int)SDOEnum.POLE_NUM_IM].ToString();
            // ToString on a null uint? gives an empty string, not null. So a missing pole number
            // or speed shows as "".
            _poleNumberPM = _sdoValueArray[(int)SDOEnum.POLE_NUM_PM].ToString();

            // One shared slot feeds both the IM and PM text, so both show the same loaded value.
            if (_sdoValueArray[(int)SDOEnum.MAX_OP_FREQUENCY] != null)
            {
                // Invariant culture keeps the decimal point a period whatever the UI culture is.
                _maxOperationFrequencyIM = (Convert.ToDouble(_sdoValueArray[(int)SDOEnum.MAX_OP_FREQUENCY], CultureInfo.InvariantCulture) / 100).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                _maxOperationFrequencyPM = (Convert.ToDouble(_sdoValueArray[(int)SDOEnum.MAX_OP_FREQUENCY], CultureInfo.InvariantCulture) / 100).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                _maxOperationFrequencyIM = null;
                _maxOperationFrequencyPM = null;
            }

            if (_sdoValueArray[(int)SDOEnum.MOTOR_RATED_FREQUENCY] != null)
            {
                _motorRatedFrequencyIM = (Convert.ToDouble(_sdoValueArray[(int)SDOEnum.MOTOR_RATED_FREQUENCY], CultureInfo.InvariantCulture) / 100).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
                _motorRatedFrequencyPM = (Convert.ToDouble(_sdoValueArray[(int)SDOEnum.MOTOR_RATED_FREQUENCY], CultureInfo.InvariantCulture) / 100).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                _motorRatedFrequencyIM = null;
                _motorRatedFrequencyPM = null;
            }

            // Unlike the frequency and voltage slots, current and power have separate IM and PM
            // slots.
            _ratedCurrentIM = _sdoValueArray[(int)SDOEnum.RATED_CURRENT_IM] == null ? null : (Convert.ToDouble(_sdoValueArray[(int)SDOEnum.RATED_CURRENT_IM], CultureInfo.InvariantCulture) / 100).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            _ratedCurrentPM = _sdoValueArray[(int)SDOEnum.RATED_CURRENT_PM] == null ? null : (Convert.ToDouble(_sdoValueArray[(int)SDOEnum.RATED_CURRENT_PM], CultureInfo.InvariantCulture) / 100).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            _ratedPowerIM = _sdoValueArray[(int)SDOEnum.RATED_POWER_IM] == null ? null : (Convert.ToDouble(_sdoValueArray[(int)SDOEnum.RATED_POWER_IM], CultureInfo.InvariantCulture) / 100).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);
            _ratedPowerPM = _sdoValueArray[(int)SDOEnum.RATED_POWER_PM] == null ? null : (Convert.ToDouble(_sdoValueArray[(int)SDOEnum.RATED_POWER_PM], CultureInfo.InvariantCulture) / 100).ToString("0.00", System.Globalization.CultureInfo.InvariantCulture);

            if (_sdoValueArray[(int)SDOEnum.RATED_VOLTAGE] != null)
            {
                // Voltage uses a factor of 10 and one decimal, while the other scaled values use
                // 100 and two decimals.
                _ratedVoltageIM = (Convert.ToDouble(_sdoValueArray[(int)SDOEnum.RATED_VOLTAGE], CultureInfo.InvariantCulture) / 10).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
                _ratedVoltagePM = (Convert.ToDouble(_sdoValueArray[(int)SDOEnum.RATED_VOLTAGE], CultureInfo.InvariantCulture) / 10).ToString("0.0", System.Globalization.CultureInfo.InvariantCulture);
            }
            else
            {
                _ratedVoltageIM = null;
                _ratedVoltagePM = null;
            }

            // Speeds are whole numbers and are copied without scaling.
            _ratedSpeedIM = _sdoValueArray[(int)SDOEnum.RATED_SPEED_IM].ToString();
            _ratedSpeedPM = _sdoValueArray[(int)SDOEnum.RATED_SPEED_PM].ToString();

            // The encoder type must be set before ConverterSDOValueToMotorSettingPPR runs, because
            // that method reads EncoderTypeSelectionYes.
            _encoderTypeSelectionYes = _sdoValueArray[(int)SDOEnum.ENCODER_TYPE_SELECTION];
            _encoderTypeSelectionNo = _sdoValueArray[(int)SDOEnum.ENCODER_TYPE_SELECTION];
            _encoderInputTypeSettingYes = _sdoValueArray[(int)SDOEnum.ENCODER_INPUT_TYPE];
            _encoderInputTypeSettingNo = _sdoValueArray[(int)SDOEnum.ENCODER_INPUT_TYPE];

            // A null pulse slot clears both texts instead of producing empty strings.
            if (_sdoValueArray[(int)SDOEnum.ENCODER_PULSES_PER_REVOLUTION] != null)
            {
                ConverterSDOValueToMotorSettingPPR();
            }
            else
            {
                _encoderPulsesPerRevolutionYes = null;
                _encoderPulsesPerRevolutionNo = null;
            }
        }

        /// <summary>
        /// Shows the pulse count four times larger for a partial-close external encoder: a slot
        /// value of 1000 is shown as "4000". UpdateOnlySDOValue divides it back by 4.
        /// </summary>
        private void ConverterSDOValueToMotorSettingPPR()
        {
            // The check uses the Yes type, which LoadOnlySDOValueToField has just set.
            if (EncoderTypeSelectionYes == (uint)EncoderTypeSelection.PARTIAL_CLOSE_EXTERNAL_ENCODER)
            {
                _encoderPulsesPerRevolutionYes = (_sdoValueArray[(int)SDOEnum.ENCODER_PULSES_PER_REVOLUTION] * 4).ToString();
                _encoderPulsesPerRevolutionNo = (_sdoValueArray[(int)SDOEnum.ENCODER_PULSES_PER_REVOLUTION] * 4).ToString();
            }
            else
            {
                _encoderPulsesPerRevolutionYes = _sdoValueArray[(int)SDOEnum.ENCODER_PULSES_PER_REVOLUTION].ToString();
                _encoderPulsesPerRevolutionNo = _sdoValueArray[(int)SDOEnum.ENCODER_PULSES_PER_REVOLUTION].ToString();
            }
        }

        /// <summary>
        /// Returns null for an index beyond the config array. The Format methods then return null
        /// instead of a fallback value.
        /// </summary>
        private SDOParamConfig GetSdoParamConfig(SDOEnum sdoType)
        {
            var valueIndex = (int)sdoType;
            // All slots hold 17 entries, so any SDOEnum index below 17 is in range.
            return _sdoParamConfigArray.Count() > valueIndex ? _sdoParamConfigArray[valueIndex] : null;
        }

        /// <summary>
        /// Writes one value slot and ignores an index beyond the array.
        /// </summary>
        private void SetSdoValue(SDOEnum sdoType, uint? value)
        {
            var valueIndex = (int)sdoType;
            if (_sdoValueArray.Count() <= valueIndex)
            {
                return;
            }

            _sdoValueArray[valueIndex] = value;
        }

        /// <summary>
        /// Release DO access, update data from ui to DO
        /// </summary>
        public void ReleaseDeviceObjectAccess()
        {
            // Without a parent provider nothing is written and IsSwitchMotorType stays set.
            if (_connectorContext.ParentDevObjProvider != null)
            {
                // Shared slots must be filled before the push, or the drive receives their stale
                // values.
                UpdateOnlySDOValue();
                UpdateSDOs();
                // Clearing the flag lets the next LoadConfiguration read from the drive again.
                IsSwitchMotorType = false;
            }
        }

        /// <summary>
        /// Writes the slots that the setters do not write: the shared frequency and voltage slots,
        /// and the encoder slots. Pole numbers, speeds, currents and powers are already written by
        /// their setters.
        /// </summary>
        private void UpdateOnlySDOValue()
        {
            // The UNKNOWN motor type, including a null MotorSelection, falls into the PM branch.
            if (CurrentMotorType == IMPMEnum.IM)
            {
                // Takes the IM text. If it fails the checks, the slot gets the config value or
                // null.
                _sdoValueArray[(int)SDOEnum.MAX_OP_FREQUENCY] = FormatMaxOperationFrequency(MaxOperationFrequencyIM, _sdoParamConfigArray[(int)SDOEnum.MAX_OP_FREQUENCY]);
                _sdoValueArray[(int)SDOEnum.MOTOR_RATED_FREQUENCY] = FormatMotorRatedFrequency(MotorRatedFrequencyIM, _sdoParamConfigArray[(int)SDOEnum.MOTOR_RATED_FREQUENCY]);
                _sdoValueArray[(int)SDOEnum.RATED_VOLTAGE] = FormatRatedVoltageDoubleValue(RatedVoltageIM, _sdoParamConfigArray[(int)SDOEnum.RATED_VOLTAGE]);
            }
            else
            {
                _sdoValueArray[(int)SDOEnum.MAX_OP_FREQUENCY] = FormatMaxOperationFrequency(MaxOperationFrequencyPM, _sdoParamConfigArray[(int)SDOEnum.MAX_OP_FREQUENCY]);
                _sdoValueArray[(int)SDOEnum.MOTOR_RATED_FREQUENCY] = FormatMotorRatedFrequency(MotorRatedFrequencyPM, _sdoParamConfigArray[(int)SDOEnum.MOTOR_RATED_FREQUENCY]);
                _sdoValueArray[(int)SDOEnum.RATED_VOLTAGE] = FormatRatedVoltageDoubleValue(RatedVoltagePM, _sdoParamConfigArray[(int)SDOEnum.RATED_VOLTAGE]);
            }

            // On devices that DeviceMatcher flags for this identification, the encoder slots keep
            // whatever they already hold.
            if (!DeviceMatcher.Instance.IsMX300Axis(_deviceObj.DeviceIdentification))
            {
                // The Yes values apply only while the bound encoder parameter is true.
                if (EncoderConnected)
                {
                    _sdoValueArray[(int)SDOEnum.ENCODER_TYPE_SELECTION] = EncoderTypeSelectionYes;
                    _sdoValueArray[(int)SDOEnum.ENCODER_INPUT_TYPE] = EncoderInputTypeSettingYes;
                    // For a partial-close external encoder the text holds four times the drive
                    // value, so it is divided by 4 with integer division: "4000" becomes 1000, and
                    // "4002" also becomes 1000. The divided branch is also taken when the text is
                    // null. Null or text that is no whole number gives 0, which
                    // FormatEncoderPulsesPerRevolution rejects, so the config value is used.
                    _sdoValueArray[(int)SDOEnum.ENCODER_PULSES_PER_REVOLUTION] = EncoderTypeSelectionYes != (uint)EncoderTypeSelection.PARTIAL_CLOSE_EXTERNAL_ENCODER && EncoderPulsesPerRevolutionYes != null ? FormatEncoderPulsesPerRevolution(EncoderPulsesPerRevolutionYes, _sdoParamConfigArray[(int)SDOEnum.ENCODER_PULSES_PER_REVOLUTION])
                         : FormatEncoderPulsesPerRevolution((int.TryParse(EncoderPulsesPerRevolutionYes, NumberStyles.Integer, CultureInfo.InvariantCulture, out var pulsesPerRevolution) ? pulsesPerRevolution / 4 : 0).ToString(CultureInfo.InvariantCulture), _sdoParamConfigArray[(int)SDOEnum.ENCODER_PULSES_PER_REVOLUTION]);
                }
                else
                {
                    // Without an encoder the slots get fixed values: type 0, input type 0 and one
                    // pulse per revolution.
                    _sdoValueArray[(int)SDOEnum.ENCODER_TYPE_SELECTION] = 0;
                    _sdoValueArray[(int)SDOEnum.ENCODER_INPUT_TYPE] = 0;
                    _sdoValueArray[(int)SDOEnum.ENCODER_PULSES_PER_REVOLUTION] = 1;
                }
            }
        }

        /// <summary>
        /// Pushes every slot to the drive connector through Utility.UpdateSDO. The flag is reset in
        /// finally, so an exception during the write does not block later updates.
        /// </summary>
        private void UpdateSDOs()
        {
            // A call made while an update is running is dropped, not queued.
            if (_isSDOUpdating)
            {
                return;
            }
            _isSDOUpdating = true;
            try
            {
                Utility.UpdateSDO(_sdoIdentifierArray, _sdoParamConfigArray, _sdoValueArray, _connectorContext.ParentDevObjProvider, Constants.DRIVE_CONNECTOR_ID);
            }
            finally
            {
                _isSDOUpdating = false;
            }
        }
        #endregion // End of Method

        #region Properties
        /// <summary>
        /// The three enumeration components are loaded in the constructor and exposed for the UI.
        /// This class only creates and loads them.
        /// </summary>
        public EnumerationComponent<EnumerationClass> MotorTypeEnum { get; private set; }
        public EnumerationComponent<EnumerationClass> EncoderTypeEnum { get; private set; }
        public EnumerationComponent<EnumerationClass> EncoderInputTypeEnum { get; private set; }
        /// <summary>
        /// Set by callers while switching motor type. LoadConfiguration checks it and
        /// ReleaseDeviceObjectAccess clears it.
        /// </summary>
        public bool IsSwitchMotorType { get; set; }
        public IMPMEnum CurrentMotorType
        {
            // MotorSelection equal to IM gives IM. PM or PM_COMMD gives PM. Any other value,
            // including null, gives UNKNOWN.
            get { return MotorSelection == (uint)IMPMEnum.IM ? IMPMEnum.IM : (MotorSelection == (uint)IMPMEnum.PM || MotorSelection == (uint)IMPMEnum.PM_COMMD) ? IMPMEnum.PM : IMPMEnum.UNKNOWN; }
        }

        #region Formats

        /// <summary>
        /// Accepts an even whole number from 2 to 64: "4" gives 4. "5", "66" and "abc" are
        /// rejected.
        /// </summary>
        private uint? FormatPoleNumberIM(string value, SDOParamConfig sdoParamConfig)
        {
            var isSuccess = ushort.TryParse(value, out var uintVal);
            if (!isSuccess || (uintVal < 2 || uintVal > 64 || uintVal % DIVISOR_2 != 0))
            {
                // On rejection it returns the config value only if _poleNumberIM is non-null, and
                // null otherwise. The PoleNumberIM setter assigns a non-null value first, so calls
                // from there get the config value.
                return _poleNumberIM != null ? (sdoParamConfig == null ? (uint?)null : (uint?)sdoParamConfig.SDOValue) : (uint?)null;
            }

            return (uint)uintVal;
        }

        /// <summary>
        /// Only parsing and evenness are checked, so "0" and "64" pass but "3" falls back.
        /// </summary>
        private uint? FormatPoleNumberPM(string value, SDOParamConfig sdoParamConfig)
        {
            var isSuccess = ushort.TryParse(value, out var uintVal);
            if (!isSuccess || uintVal % DIVISOR_2 != 0)
            {
                return sdoParamConfig == null ? (uint?)null : (uint?)sdoParamConfig.SDOValue;
            }

            return (uint)uintVal;
        }

        /// <summary>
        /// Accepts 0 to 599 and stores hundredths: "50.5" gives 5050, and 599 gives 59900, which
        /// fits a ushort.
        /// </summary>
        private uint? FormatMaxOperationFrequency(string value, SDOParamConfig sdoParamConfig)
        {
            var isDoubleSuccess = double.TryParse(value, out var doubleVal);
            if (!isDoubleSuccess || (doubleVal < 0 || doubleVal > 599))
            {
                // Whether the fallback is the config value or null depends on the IM text, even
                // when the PM text is being formatted.
                return _maxOperationFrequencyIM != null ? (sdoParamConfig == null ? (uint?)null : (uint?)sdoParamConfig.SDOValue) : (uint?)null;
            }

            // Convert.ToUInt16 rounds to the nearest integer instead of truncating.
            return (uint)Convert.ToUInt16(doubleVal * 100);
        }

        /// <summary>
        /// Uses the same range and scaling as FormatMaxOperationFrequency: "60" gives 6000.
        /// </summary>
        private uint? FormatMotorRatedFrequency(string value, SDOParamConfig sdoParamConfig)
        {
            var isDoubleSuccess = double.TryParse(value, out var doubleVal);
            if (!isDoubleSuccess || (doubleVal < 0 || doubleVal > 599))
            {
                return _motorRatedFrequencyIM != null ? (sdoParamConfig == null ? (uint?)null : (uint?)sdoParamConfig.SDOValue) : (uint?)null;
            }

            return (uint)Convert.ToUInt16(doubleVal * 100);
        }

        /// <summary>
        /// Checks a rated speed against the synchronous limit floor(120 × frequency / poles) - 1.
        /// With 50 Hz and 4 poles the limit is 1499, so 1450 passes and 1500 falls back.
        /// </summary>
        private uint? FormatRatedSpeedIM(string value, SDOParamConfig sdoParamConfig)
        {
            var isUintSuccess = ushort.TryParse(value, out var uintVal);
            if (!isUintSuccess)
            {
                // Text that is not a whole number from 0 to 65535 falls back when _ratedSpeedIM is
                // set.
                return _ratedSpeedIM != null ? (sdoParamConfig == null ? (uint?)null : (uint?)sdoParamConfig.SDOValue) : (uint?)null;
            }
            // If either the frequency or the pole number is invalid, no limit applies and any
            // parsed speed is accepted.
            if (IsMotorRatedFrequencyValid() && IsPoleNumberValid())
            {
                // Reads the raw fields with invariant culture. The validity checks above parse the
                // same text with the current culture.
                var maxOpeFreq = Convert.ToInt32(Math.Floor(120 * (Convert.ToDouble(_motorRatedFrequencyIM, CultureInfo.InvariantCulture)) / (Convert.ToDouble(_poleNumberIM, CultureInfo.InvariantCulture))) - 1);
                return GetRatedSpeedValue(uintVal, maxOpeFreq, sdoParamConfig);
            }

            return (uint)uintVal;
        }

        /// <summary>
        /// Applies the limit from FormatRatedSpeedIM. A speed equal to the limit passes, and one
        /// above it falls back.
        /// </summary>
        private uint? GetRatedSpeedValue(ushort uintVal, int maxVal, SDOParamConfig sdoParamConfig)
        {
            if (uintVal > maxVal)
            {
                return _ratedSpeedIM != null ? (sdoParamConfig == null ? (uint?)null : (uint?)sdoParamConfig.SDOValue) : (uint?)null;
            }

            return (uint)uintVal;
        }

        /// <summary>
        /// Uses the same 0 to 599 range as FormatMotorRatedFrequency. It guards the division in
        /// FormatRatedSpeedIM.
        /// </summary>
        private bool IsMotorRatedFrequencyValid()
        {
            var isDoubleSuccess = double.TryParse(MotorRatedFrequencyIM, out var doubleVal);
            return isDoubleSuccess && !(doubleVal < 0 || doubleVal > 599);
        }

        /// <summary>
        /// Checks only the 2 to 64 range, not evenness. A value of 2 or more keeps the speed-limit
        /// division away from zero.
        /// </summary>
        private bool IsPoleNumberValid()
        {
            var isUshortSuccess = ushort.TryParse(PoleNumberIM, out var uintVal);
            return isUshortSuccess && !(uintVal < 2 || uintVal > 64);
        }

        /// <summary>
        /// Accepts 1 to 65535 pulses. "0" and unparsable text fall back to the config value.
        /// </summary>
        private uint? FormatEncoderPulsesPerRevolution(string value, SDOParamConfig sdoParamConfig)
        {
            var isSuccess = ushort.TryParse(value, out var uintVal);
            if (isSuccess && uintVal <= 65535 && uintVal >= 1)
            {
                return (uint)uintVal;
            }
            return sdoParamConfig == null ? (uint?)null : (uint?)sdoParamConfig.SDOValue;
        }

        /// <summary>
        /// Accepts any whole number from 0 to 65535, with no further range check.
        /// </summary>
        private uint? FormatUInt16Value(string value, SDOParamConfig sdoParamConfig)
        {
            var isSuccess = ushort.TryParse(value, out var uintVal);
            if (!isSuccess)
            {
                return sdoParamConfig == null ? (uint?)null : (uint?)sdoParamConfig.SDOValue;
            }

            return (uint)uintVal;
        }

        /// <summary>
        /// Accepts 0 to 655.35 and stores hundredths, so the result always fits a ushort: "12.34"
        /// gives 1234.
        /// </summary>
        private uint? FormatDoubleValue(string value, SDOParamConfig sdoParamConfig)
        {
            var isSuccess = double.TryParse(value, out var doubleVal);
            if (!isSuccess || (doubleVal < 0 || doubleVal > Convert.ToDouble(ushort.MaxValue) / 100))
            {
                return sdoParamConfig == null ? (uint?)null : (uint?)sdoParamConfig.SDOValue;
            }

            return (uint)Convert.ToUInt16(doubleVal * 100);
        }

        /// <summary>
        /// Accepts 0 to 6553.5 and stores tenths as a uint: "230.5" gives 2305.
        /// </summary>
        private uint? FormatRatedVoltageDoubleValue(string value, SDOParamConfig sdoParamConfig)
        {
            var isSuccess = double.TryParse(value, out var doubleVal);
            if (!isSuccess || (doubleVal < 0 || doubleVal > Convert.ToDouble(ushort.MaxValue) / 10))
            {
                return sdoParamConfig == null ? (uint?)null : (uint?)sdoParamConfig.SDOValue;
            }

            return Convert.ToUInt32(doubleVal * 10);
        }

        #endregion // End of Formats

        #region Motor Settings
        /// <summary>
        /// Writes the MOTOR_SELECTION slot at once. A null or unchanged value is ignored, so it
        /// can't clear the selection.
        /// </summary>
        public uint? MotorSelection
        {
            get { return _motorSelectionVal; }
            set
            {
                if (value == null || Equals(_motorSelectionVal, value))
                {
                    return;
                }
                _motorSelectionVal = value;
                // Every setter in this class calls ForceProjectDirty once a value really changes.
                ForceProjectDirty();
                _sdoValueArray[(int)SDOEnum.MOTOR_SELECTION] = value;
            }
        }

        #region IM ctrler Parameters

        /// <summary>
        /// Stores the text only. The slot is written from it at release, and only when the motor
        /// type is IM. Unlike most setters here, it accepts null.
        /// </summary>
        public string MaxOperationFrequencyIM
        {
            get { return _maxOperationFrequencyIM; }
            set
            {
                if (!Equals(_maxOperationFrequencyIM, value))
                {
                    _maxOperationFrequencyIM = value;
                    ForceProjectDirty();
                }
            }
        }

        public string MaxOperationFrequencyPM
        {
            get { return _maxOperationFrequencyPM; }
            set
            {
                if (!Equals(_maxOperationFrequencyPM, value))
                {
                    _maxOperationFrequencyPM = value;
                    ForceProjectDirty();
                }
            }
        }

        /// <summary>
        /// A new IM frequency changes the rated speed limit, so the IM speed slot is checked again
        /// at once. The frequency slot itself waits until release.
        /// </summary>
        public string MotorRatedFrequencyIM
        {
            get { return _motorRatedFrequencyIM; }
            set
            {
                if (!Equals(_motorRatedFrequencyIM, value))
                {
                    _motorRatedFrequencyIM = value;
                    ForceProjectDirty();
                    // The speed slot is recomputed only while the motor type is IM.
                    if (CurrentMotorType.Equals(IMPMEnum.IM))
                    {
                        // Passes the current RatedSpeedIM text, so a speed that was valid before
                        // can now exceed the new limit and fall back.
                        _sdoValueArray[(int)SDOEnum.RATED_SPEED_IM] = FormatRatedSpeedIM(RatedSpeedIM, _sdoParamConfigArray[(int)SDOEnum.RATED_SPEED_IM]);
                    }
                }
            }
        }

        /// <summary>
        /// Stores the text only. PM speeds have no frequency-based limit to refresh.
        /// </summary>
        public string MotorRatedFrequencyPM
        {
            get { return _motorRatedFrequencyPM; }
            set
            {
                if (!Equals(_motorRatedFrequencyPM, value))
                {
                    _motorRatedFrequencyPM = value;
                    ForceProjectDirty();
                }
            }
        }

        /// <summary>
        /// Null and unchanged values are ignored. Otherwise the scaled value goes into the slot
        /// through SetSdoValue, which skips any index out of range.
        /// </summary>
        public string RatedCurrentIM
        {
            get { return _ratedCurrentIM; }
            set
            {
                if (value == null || Equals(_ratedCurrentIM, value))
                {
                    return;
                }
                _ratedCurrentIM = value;
                ForceProjectDirty();
                SetSdoValue(SDOEnum.RATED_CURRENT_IM, FormatDoubleValue(value, GetSdoParamConfig(SDOEnum.RATED_CURRENT_IM)));
            }
        }

        public string RatedCurrentPM
        {
            get { return _ratedCurrentPM; }
            set
            {
                if (value == null || Equals(_ratedCurrentPM, value))
                {
                    return;
                }
                _ratedCurrentPM = value;
                ForceProjectDirty();
                SetSdoValue(SDOEnum.RATED_CURRENT_PM, FormatDoubleValue(value, GetSdoParamConfig(SDOEnum.RATED_CURRENT_PM)));
            }
        }

        public string RatedPowerIM
        {
            get { return _ratedPowerIM; }
            set
            {
                if (value == null || Equals(_ratedPowerIM, value))
                {
                    return;
                }
                _ratedPowerIM = value;
                ForceProjectDirty();
                SetSdoValue(SDOEnum.RATED_POWER_IM, FormatDoubleValue(value, GetSdoParamConfig(SDOEnum.RATED_POWER_IM)));
            }
        }

        public string RatedPowerPM
        {
            get { return _ratedPowerPM; }
            set
            {
                if (value == null || Equals(_ratedPowerPM, value))
                {
                    return;
                }
                _ratedPowerPM = value;
                ForceProjectDirty();
                SetSdoValue(SDOEnum.RATED_POWER_PM, FormatDoubleValue(value, GetSdoParamConfig(SDOEnum.RATED_POWER_PM)));
            }
        }

        /// <summary>
        /// Voltage text is written to the shared slot only at release, in tenths.
        /// </summary>
        public string RatedVoltageIM
        {
            get { return _ratedVoltageIM; }
            set
            {
                if (!Equals(_ratedVoltageIM, value))
                {
                    _ratedVoltageIM = value;
                    ForceProjectDirty();
                }
            }
        }

        public string RatedVoltagePM
        {
            get { return _ratedVoltagePM; }
            set
            {
                if (!Equals(_ratedVoltagePM, value))
                {
                    _ratedVoltagePM = value;
                    ForceProjectDirty();
                }
            }
        }

        /// <summary>
        /// A valid speed above the limit from the current IM frequency and poles stores the config
        /// value, while the field keeps the typed text.
        /// </summary>
        public string RatedSpeedIM
        {
            get { return _ratedSpeedIM; }
            set
            {
                if (value == null || Equals(_ratedSpeedIM, value))
                {
                    return;
                }
                _ratedSpeedIM = value;
                ForceProjectDirty();
                SetSdoValue(SDOEnum.RATED_SPEED_IM, FormatRatedSpeedIM(value, GetSdoParamConfig(SDOEnum.RATED_SPEED_IM)));
            }
        }

        /// <summary>
        /// Speed for the PM type is stored unscaled and unlimited, apart from fitting a ushort.
        /// </summary>
        public string RatedSpeedPM
        {
            get { return _ratedSpeedPM; }
            set
            {
                if (value == null || Equals(_ratedSpeedPM, value))
                {
                    return;
                }
                _ratedSpeedPM = value;
                ForceProjectDirty();
                _sdoValueArray[(int)SDOEnum.RATED_SPEED_PM] = FormatUInt16Value(value, _sdoParamConfigArray[(int)SDOEnum.RATED_SPEED_PM]);
            }
        }

        /// <summary>
        /// The field is assigned before formatting, because FormatPoleNumberIM and
        /// FormatRatedSpeedIM read _poleNumberIM and PoleNumberIM.
        /// </summary>
        public string PoleNumberIM
        {
            get { return _poleNumberIM; }
            set
            {
                if (value == null || Equals(_poleNumberIM, value))
                {
                    return;
                }
                _poleNumberIM = value;
                ForceProjectDirty();
                _sdoValueArray[(int)SDOEnum.POLE_NUM_IM] = FormatPoleNumberIM(value, _sdoParamConfigArray[(int)SDOEnum.POLE_NUM_IM]);
                // New pole counts change the speed limit, so the IM speed slot is checked again.
                if (CurrentMotorType.Equals(IMPMEnum.IM))
                {
                    _sdoValueArray[(int)SDOEnum.RATED_SPEED_IM] = FormatRatedSpeedIM(RatedSpeedIM, _sdoParamConfigArray[(int)SDOEnum.RATED_SPEED_IM]);
                }
            }
        }

        /// <summary>
        /// Only an odd or unparsable value falls back to the config value.
        /// </summary>
        public string PoleNumberPM
        {
            get { return _poleNumberPM; }
            set
            {
                if (value == null || Equals(_poleNumberPM, value))
                {
                    return;
                }
                _poleNumberPM = value;
                ForceProjectDirty();
                _sdoValueArray[(int)SDOEnum.POLE_NUM_PM] = FormatPoleNumberPM(value, _sdoParamConfigArray[(int)SDOEnum.POLE_NUM_PM]);
            }
        }
        #endregion // End of IM ctrler Parameters

        #region Encoder Setting

        /// <summary>
        /// Reads and writes the bound connector parameter directly. Unlike the other setters, it
        /// does not call ForceProjectDirty.
        /// </summary>
        public bool EncoderConnected
        {
            get { return _encoderConnected.Value; }
            set
            {
                if (value.Equals(_encoderConnected.Value))
                {
                    return;
                }
                _encoderConnected.Value = value;
            }
        }

        /// <summary>
        /// Null is ignored. The value reaches the SDO slot only at release and only while an
        /// encoder is connected.
        /// </summary>
        public uint? EncoderTypeSelectionYes
        {
            get { return _encoderTypeSelectionYes; }
            set
            {
                if (value == null || Equals(_encoderTypeSelectionYes, value))
                {
                    return;
                }
                if (!Equals(EncoderTypeSelectionYes, value))
                {
                    ForceProjectDirty();
                }
                _encoderTypeSelectionYes = value;
            }
        }

        public uint? EncoderTypeSelectionNo
        {
            get { return _encoderTypeSelectionNo; }
            set
            {
                if (value == null || Equals(_encoderTypeSelectionNo, value))
                {
                    return;
                }

                if (!Equals(EncoderTypeSelectionNo, value))
                {
                    ForceProjectDirty();
                }
                _encoderTypeSelectionNo = value;
            }
        }

        public uint? EncoderInputTypeSettingYes
        {
            get { return _encoderInputTypeSettingYes; }
            set
            {
                if (value == null || Equals(_encoderInputTypeSettingYes, value))
                {
                    return;
                }

                if (!Equals(EncoderInputTypeSettingYes, value))
                {
                    ForceProjectDirty();
                }
                _encoderInputTypeSettingYes = value;
            }
        }

        public uint? EncoderInputTypeSettingNo
        {
            get { return _encoderInputTypeSettingNo; }
            set
            {
                if (value == null || Equals(_encoderInputTypeSettingNo, value))
                {
                    return;
                }

                if (!Equals(EncoderInputTypeSettingNo, value))
                {
                    ForceProjectDirty();
                }
                _encoderInputTypeSettingNo = value;
            }
        }

        /// <summary>
        /// Holds display text, scaled by 4 for a partial-close external encoder. UpdateOnlySDOValue
        /// checks and converts it at release.
        /// </summary>
        public string EncoderPulsesPerRevolutionYes
        {
            get { return _encoderPulsesPerRevolutionYes; }
            set
            {
                if (value == null || Equals(_encoderPulsesPerRevolutionYes, value))
                {
                    return;
                }

                if (!Equals(EncoderPulsesPerRevolutionYes, value))
                {
                    ForceProjectDirty();
                }
                _encoderPulsesPerRevolutionYes = value;
            }
        }

        public string EncoderPulsesPerRevolutionNo
        {
            get { return _encoderPulsesPerRevolutionNo; }
            set
            {
                if (value == null || Equals(_encoderPulsesPerRevolutionNo, value))
                {
                    return;
                }

                if (!Equals(EncoderPulsesPerRevolutionNo, value))
                {
                    ForceProjectDirty();
                }
                _encoderPulsesPerRevolutionNo = value;
            }
        }
        #endregion // End of Encoder Setting

        #region Mode Settings
        /// <summary>
        /// Prefers the SDO slot. If the slot is null it returns the fallback field, and null only
        /// when both are null.
        /// </summary>
        public uint? VelocityMode
        {
            get { return (_sdoValueArray[(int)SDOEnum.VELOCITY_MODE] == null && _velocityMode == null) ? (uint?)null : (_sdoValueArray[(int)SDOEnum.VELOCITY_MODE] == null ? _velocityMode : _sdoValueArray[(int)SDOEnum.VELOCITY_MODE]); }
            set
            {
                if (value == null)
                {
                    return;
                }

                // The change is judged against the getter, which prefers the SDO slot. Example:
                // slot 1 and field null, then setting 1 stores 1 in both without marking dirty.
                var isChanged = !Equals(VelocityMode, value);
                // The slot is written even when nothing changed, so the field and the slot agree
                // afterwards.
                _sdoValueArray[(int)SDOEnum.VELOCITY_MODE] = value;

                // When the field already holds the value, the method returns early, so the project
                // is not marked dirty.
                if (Equals(_velocityMode, value))
                {
                    return;
                }

                if (isChanged)
                {
                    ForceProjectDirty();
                }
                _velocityMode = value;
            }
        }

        /// <summary>
        /// Follows the same slot-first rules as VelocityMode, using the TORQUE_MODE slot and
        /// _torqueMode.
        /// </summary>
        public uint? TorqueMode
        {
            get { return (_sdoValueArray[(int)SDOEnum.TORQUE_MODE] == null && _torqueMode == null) ? (uint?)null : (_sdoValueArray[(int)SDOEnum.TORQUE_MODE] == null ? _torqueMode : _sdoValueArray[(int)SDOEnum.TORQUE_MODE]); }
            set
            {
                if (value == null)
                {
                    return;
                }

                var isChanged = !Equals(TorqueMode, value);
                _sdoValueArray[(int)SDOEnum.TORQUE_MODE] = value;

                if (Equals(_torqueMode, value))
                {
                    return;
                }

                if (isChanged)
                {
                    ForceProjectDirty();
                }
                _torqueMode = value;
            }
        }
        #endregion // End of Mode Settings

        #endregion

        /// <summary>
        /// Calls GetDevice(true) on the context and discards the result.
        /// </summary>
        private void ForceProjectDirty()
        {
            _connectorContext.GetDevice(true);
        }
        #region SDO Data

        /// <summary>
        /// Indexed by SDOEnum. It holds each slot's config, whose SDOValue is the fallback for
        /// rejected input.
        /// </summary>
        private readonly SDOParamConfig[] _sdoParamConfigArray = new SDOParamConfig[17];
        /// <summary>
        /// Holds the working values sent by UpdateSDOs. Null entries are slots with no value.
        /// </summary>
        private readonly uint?[] _sdoValueArray = new uint?[17];
        #endregion SDO Data
        #endregion

        #region IDispose
        /// <summary>
        /// Set after the first Dispose so that repeated calls do nothing.
        /// </summary>
        private bool _disposed;
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            // Managed components are released only on an explicit Dispose, not from a finalizer
            // path.
            if (disposing)
            {
                _encoderConnected?.Dispose();
                // After disposal EncoderConnected has no component to read or write.
                _encoderConnected = null;
            }

            _disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            // No finalizer needs to run once the resources are released.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
