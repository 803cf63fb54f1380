/*
 * Exposes an encoder axis's settings, stored as parameters on a device object, as typed
 * properties. Each backing component reads and writes one connector parameter through its own
 * ConnectorParameterProvider, all on connector 0 under the identifier "<devObjIdentifier>/Axis",
 * and is registered by property name in _subComponents. The scaling-related setters skip unchanged
 * input, store the new value, recompute the technical-unit ratio numerator and denominator through
 * Utility, and then raise OnTransMechChanged. The floating scaling units fall back to the integer
 * ScalingUnits while their parameter is absent, and the setter adds that parameter on first write.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.ControlLib.Utility;
using System.ComponentModel;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class FreeEncoderAxis : BoolComponent, IFreeEncoderAxisConfig
    {
        /// <summary>
        /// Appended to the device object identifier passed to the constructor, so "Drive1" becomes
        /// "Drive1/Axis", which every provider in this class uses.
        /// </summary>
        public static readonly string DEV_OBJ_ID = "Axis";

        /// <ID connectorId = 5001>
        public static readonly long SCALING_ENCODER_TURNS1 = 5001;
        /// <ID connectorId = 5002>
        public static readonly long SCALING_ENCODER_TURNS2 = 5002;

        /// <ID connectorId = 2147483660>
        private const long FLOATING_SCALING_UNITS_ID = 2147483660;
        /// <ID connectorId=1060>
        private const long MOVEMENT_TYPE_ID = 1060;
        /// <ID connectorId=1061>
        private const long POSITION_PERIOD_ID = 1061;
        /// <ID connectorId=2147483656>
        private const long MECHANISM_TYPE_ID = 2147483656;
        /// <summary>
        /// Every parameter provider created in the constructor uses this connector.
        /// </summary>
        private const int CONNECTOR_ID = 0;

        /// <ID connectorId=5000>
        private const long SCALING_INCS_ID = 5000;
        /// <ID connectorId=5005>
        private const long SCALING_UNITS_ID = 5005;
        /// <ID connectorId=5006>
        private const long SCALING_ENCODER_INVERT_DIRECTION = 5006;

        /// <ID connectorId=1051>
        private const long RATIO_TECH_UNIT_DENOM = 1051;
        /// <ID connectorId=1052>
        private const long RATIO_TECH_UNIT_NUM = 1052;

        /// <ID connectorId=2147483649>
        private const long ENCODER_TYPE_ID = 2147483649;


        #region Fields
        /// <summary>
        /// Kept as a field, unlike the other providers, because InitData and both
        /// FloatingScalingUnits accessors query it, and the setter may add the parameter to it.
        /// </summary>
        protected ConnectorParameterProvider _floatingScalingUnitsConnParamProvider;
        private readonly IDeviceObjectProvider _deviceObjectProvider;
        /// <summary>
        /// Unsigned, so UpdateRatioPara converts the denominator with Convert.ToUInt64, which
        /// throws OverflowException on a negative value.
        /// </summary>
        private readonly UInt64Component _ratioTechUnitsDenom;
        private readonly Int64Component _ratioTechUnitsNum;
        private readonly EnumComponent<AxisType> _axisType;
        private readonly DoubleComponent _positionPeriod;
        protected Int32Component _scalingIncs;
        private readonly Int32Component _gearOutput1;
        private readonly Int32Component _motorTurns2;
        protected Int32Component _scalingUnits;
        private readonly BoolComponent _invertDirection;
        private readonly EnumComponent<MechanismType> _mechanismType;
        protected DoubleComponent _floatingScalingUnits;
        private readonly EnumComponent<EncoderType> _encoderType;
        private readonly string _identifier;
        #endregion

        #region Constructors
        /// <summary>
        /// Each component gets its own provider over the same device provider, identifier and
        /// connector. _subComponents must exist before InitData runs, because InitPorperty writes
        /// into it.
        /// </summary>
        public FreeEncoderAxis(IDeviceObjectProvider devObjProvider, string devObjIdentifier)
            : base(null)
        {
            _deviceObjectProvider = devObjProvider;
            _identifier = string.Format(CultureInfo.CurrentCulture, "{0}/{1}", devObjIdentifier, (object)DEV_OBJ_ID);
            _subComponents = new Dictionary<string, IConfigurableComponent>();

            _axisType = new EnumComponent<AxisType>(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, MOVEMENT_TYPE_ID));
            _positionPeriod = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, POSITION_PERIOD_ID));
            _mechanismType = new EnumComponent<MechanismType>(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, MECHANISM_TYPE_ID));
            _scalingIncs = new Int32Component(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, SCALING_INCS_ID));
            _gearOutput1 = new Int32Component(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, SCALING_ENCODER_TURNS1));
            _motorTurns2 = new Int32Component(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, SCALING_ENCODER_TURNS2));
            _scalingUnits = new Int32Component(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, SCALING_UNITS_ID));
            _ratioTechUnitsDenom = new UInt64Component(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, RATIO_TECH_UNIT_DENOM));
            _ratioTechUnitsNum = new Int64Component(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, RATIO_TECH_UNIT_NUM));
            _invertDirection = new BoolComponent(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, SCALING_ENCODER_INVERT_DIRECTION));
            _encoderType = new EnumComponent<EncoderType>(new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, ENCODER_TYPE_ID));
            // One provider instance is shared by _floatingScalingUnits and the presence checks, so
            // a parameter added through it is seen by the component.
            _floatingScalingUnitsConnParamProvider = new ConnectorParameterProvider(devObjProvider, _identifier, CONNECTOR_ID, FLOATING_SCALING_UNITS_ID);
            _floatingScalingUnits = new DoubleComponent(_floatingScalingUnitsConnParamProvider);
            // Runs only after every component is built, since it registers them all.
            InitData();
        }
        #endregion

        #region Privates
        /// <summary>
        /// Registers components under their property names. ScalingIncs is registered with its
        /// Int32 component even though the property exposes a string.
        /// </summary>
        private void InitData()
        {
            InitPorperty(_axisType, nameof(AxisType));
            InitPorperty(_positionPeriod, nameof(PositionPeriod));
            InitPorperty(_encoderType, nameof(EncoderType));
            InitPorperty(_mechanismType, nameof(MechanismType));
            InitPorperty(_scalingIncs, nameof(ScalingIncs));
            InitPorperty(_gearOutput1, nameof(GearOutput1));
            InitPorperty(_motorTurns2, nameof(MotorTurns2));
            InitPorperty(_scalingUnits, nameof(ScalingUnits));
            InitPorperty(_ratioTechUnitsDenom, nameof(RatioTechUnitsDenom));
            InitPorperty(_ratioTechUnitsNum, nameof(RatioTechUnitsNum));
            InitPorperty(_invertDirection, nameof(InvertDirection));
            // The floating scaling units are registered only if their parameter already exists at
            // construction. Adding the parameter later through the setter does not register it.
            if (_floatingScalingUnitsConnParamProvider.ContainsParameter(FLOATING_SCALING_UNITS_ID))
            {
                InitPorperty(_floatingScalingUnits, nameof(FloatingScalingUnits));
            }
        }

        /// <summary>
        /// Replaces an existing entry under the same name rather than letting Dictionary.Add throw
        /// on a duplicate key.
        /// </summary>
        private void InitPorperty<T>(IConfigurableComponent<T> property, string propertyName)
            where T : struct
        {
            if (_subComponents.ContainsKey(propertyName))
            {
                _subComponents[propertyName] = property;
                return;
            }

            _subComponents.Add(propertyName, property);
        }

        /// <summary>
        /// Uses the current FloatingScalingUnits, GearOutput1 and MotorTurns2. GearOutput2 and
        /// MotorTurns1 are always 1.
        /// </summary>
        protected void UpdateRatioPara(int scalingIncs)
        {
            UpdateRatioPara(scalingIncs, FloatingScalingUnits, GearOutput1, GearOutput2, MotorTurns1, MotorTurns2);
        }

        /// <summary>
        /// Lets a caller pass a scaling-units value directly instead of reading it back from the
        /// property.
        /// </summary>
        protected void UpdateRatioPara(int scalingIncs, double scalingUnits)
        {
            UpdateRatioPara(scalingIncs, scalingUnits, GearOutput1, GearOutput2, MotorTurns1, MotorTurns2);
        }

        protected void UpdateRatioPara(int scalingIncs, double scalingUnits, int gearOutput1, uint gearOutput2, uint motorTurns1, int motorTurns2)
        {
            // A zero or negative scaling incs, scaling units, gearOutput1 or motorTurns2 leaves
            // the stored ratio untouched. The uint inputs need no check here.
            if (scalingIncs <= 0 || scalingUnits <= 0 || gearOutput1 <= 0 || motorTurns2 <= 0)
            {
                return;
            }
            // Adjusts the scaling units for the current MechanismType before building the ratio,
            // so changing the mechanism changes the result.
            scalingUnits = Utility.CalculateFloatingScallingUnits(MechanismType, scalingUnits);
            // The stored ratio changes only when Utility reports success, so a failed calculation
            // keeps the previous numerator and denominator.
            if (Utility.CreateRatioTechUnitsDriveByFloat(scalingIncs, motorTurns1, motorTurns2, gearOutput1, gearOutput2, scalingUnits, InvertDirection, out long numerator, out long denominator))
            {
                RatioTechUnitsDenom = Convert.ToUInt64(denominator);
                RatioTechUnitsNum = numerator;
            }
        }

        /// <summary>
        /// Performs the same checks and calculation as UpdateRatioPara but discards the result and
        /// writes nothing.
        /// </summary>
        private bool IsValid(int scalingIncs, double scalingUnits, int gearOutput1, uint gearOutput2, uint motorTurns1, int motorTurns2)
        {
            if (scalingIncs <= 0 || scalingUnits <= 0 || gearOutput1 <= 0 || motorTurns2 <= 0)
            {
                return false;
            }

            scalingUnits = Utility.CalculateFloatingScallingUnits(MechanismType, scalingUnits);
            return Utility.CreateRatioTechUnitsDriveByFloat(scalingIncs, motorTurns1, motorTurns2, gearOutput1, gearOutput2, scalingUnits, InvertDirection, out long _, out long _);
        }

        /// <summary>
        /// Tests a candidate scaling incs value against the current units and gear values without
        /// changing any state.
        /// </summary>
        public bool IsValid(int scalingIncs)
        {
            return IsValid(scalingIncs, FloatingScalingUnits, GearOutput1, GearOutput2, MotorTurns1, MotorTurns2);
        }
        #endregion

        #region Events
        public event TransMechChangedEventHandler OnTransMechChanged;
        protected void TriggerEvent()
        {
            // Raised with null event args, so handlers must not rely on the args.
            OnTransMechChanged?.Invoke(this, null);
        }

        #endregion

        #region Properties
        /// <summary>
        /// Defaults to 1. Nothing in this class reads it.
        /// </summary>
        public int LinearEncoderMPP { get; set; } = 1;
        public ushort DriveId { get;set; }
        /// <summary>
        /// Writes go straight to the parameter, with no recalculation and no event.
        /// </summary>
        public ulong RatioTechUnitsDenom
        {
            get
            {
                return _ratioTechUnitsDenom.Value;
            }
            set
            {
                _ratioTechUnitsDenom.Value = value;
            }
        }
        public long RatioTechUnitsNum
        {
            get
            {
                return _ratioTechUnitsNum.Value;
            }
            set
            {
                _ratioTechUnitsNum.Value = value;
            }
        }
        public AxisType AxisType
        {
            get
            {
                return _axisType.Value;
            }
            set
            {
                _axisType.Value = value;
            }
        }

        public double PositionPeriod
        {
            get
            {
                return _positionPeriod.Value;
            }
            set
            {
                _positionPeriod.Value = value;
            }
        }
        public string PositionPeriodTooltip
        {
            get
            {
                return _positionPeriod.Description;
            }
        }

        /// <summary>
        /// Returns Guid.Empty when there is no provider or when GetDeviceObjectToRead(null, false)
        /// returns null.
        /// </summary>
        public Guid ObjectGuid
        {
            get
            {
                if (_deviceObjectProvider != null)
                {
                    var devObj = _deviceObjectProvider.GetDeviceObjectToRead(null, false);
                    if (devObj != null)
                    {
                        return devObj.MetaObject.ObjectGuid;
                    }
                }

                return Guid.Empty;
            }
        }

        /// <summary>
        /// A string view of an Int32 parameter, formatted and parsed with the current culture.
        /// </summary>
        public string ScalingIncs
        {
            get
            {
                return _scalingIncs.Value.ToString(CultureInfo.CurrentCulture);
            }
            set
            {
                // Null or empty text is ignored. Text equal to the current formatted value returns
                // early, but "007" differs from "7" and goes on to store 7 again.
                if (string.IsNullOrEmpty(value) || value.Equals(_scalingIncs.Value.ToString(CultureInfo.CurrentCulture)))
                {
                    return;
                }
                // Convert.ToInt32 throws FormatException or OverflowException on bad text before
                // anything is stored.
                _scalingIncs.Value = Convert.ToInt32(value, CultureInfo.CurrentCulture);
                // Reads the value back through the getter's culture string rather than reusing the
                // parsed value.
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));
                TriggerEvent();
            }
        }
        public string ScalingIncsTooltip
        {
            get
            {
                return _scalingIncs.Description;
            }
        }

        public int GearOutput1
        {
            get
            {
                return _gearOutput1.Value;
            }
            set
            {
                // An unchanged value skips the recalculation and the event. The same pattern holds
                // for MotorTurns2, ScalingUnits and MechanismType.
                if (value.Equals(_gearOutput1.Value))
                {
                    return;
                }

                _gearOutput1.Value = value;
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));
                TriggerEvent();
            }
        }

        public string GearOutput1Tooltip
        {
            get
            {
                return _gearOutput1.Description;
            }
        }

        public int MotorTurns2
        {
            get
            {
                return _motorTurns2.Value;
            }
            set
            {
                if (value.Equals(_motorTurns2.Value))
                {
                    return;
                }

                _motorTurns2.Value = value;
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));
                TriggerEvent();
            }
        }

        public string MotorTurns2Tooltip
        {
            get
            {
                return _motorTurns2.Description;
            }
        }

        public int ScalingUnits
        {
            get
            {
                return _scalingUnits.Value;
            }
            set
            {
                if (value.Equals(_scalingUnits.Value))
                {
                    return;
                }
                // The recalculation uses FloatingScalingUnits, which equals this value only while
                // the floating parameter is absent. Otherwise the stored ratio is still based on
                // the floating value.
                _scalingUnits.Value = value;
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));
                TriggerEvent();
            }
        }
        public string ScalingUnitsTooltip
        {
            get
            {
                return _scalingUnits.Description;
            }
        }

        public bool InvertDirection
        {
            get
            {
                return _invertDirection.Value;
            }
            set
            {
                if (value.Equals(_invertDirection.Value))
                {
                    return;
                }
                // Computed before the new direction is stored. The inputs to this call do not
                // include the direction.
                var floatingScalingUnits = Utility.CalculateFloatingScallingUnits(MechanismType, FloatingScalingUnits);
                _invertDirection.Value = value;

                // Trial-builds the ratio with the new direction. Only if its denominator and
                // absolute numerator match the stored ratio does UpdateRatioPara rewrite it with
                // the new sign, so a stored ratio that no longer matches the current scaling is
                // left alone.
                if (Utility.CreateRatioTechUnitsDriveByFloat(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture), MotorTurns1, MotorTurns2, GearOutput1, GearOutput2, floatingScalingUnits, value, out long numerator, out long denominator)
                    && Convert.ToUInt64(denominator) == RatioTechUnitsDenom && Math.Abs(numerator) == Math.Abs(RatioTechUnitsNum))
                {
                    UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));
                }
                // Raised whether or not the ratio was rewritten.
                TriggerEvent();
            }
        }

        public MechanismType MechanismType
        {
            get
            {
                return _mechanismType.Value;
            }
            set
            {
                if (_mechanismType.Value == value)
                {
                    return;
                }

                _mechanismType.Value = value;
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));
                TriggerEvent();
            }
        }

        /// <summary>
        /// Always false, so callers may always edit ScalingIncs.
        /// </summary>
        public bool IsScalingIncsReadOnly
        {
            get
            {
                return false;
            }
        }

        public double FloatingScalingUnits
        {
            get
            {
                if (_floatingScalingUnitsConnParamProvider.ContainsParameter(FLOATING_SCALING_UNITS_ID))
                {

                    return _floatingScalingUnits.Value;
                }
                // Without its own parameter, the integer ScalingUnits is used, so 360 is returned
                // as 360.0.
                return Convert.ToDouble(_scalingUnits.Value);
            }
            set
            {
                if (_floatingScalingUnitsConnParamProvider.ContainsParameter(FLOATING_SCALING_UNITS_ID))
                {
                    if (value.Equals(_floatingScalingUnits.Value))
                    {
                        return;
                    }
                    _floatingScalingUnits.Value = value;
                }
                else
                {
                    // On the first write without the parameter, it is added to the shared provider
                    // as LREAL, with Read and ReadWrite rights, before the value is stored. No
                    // equality check is made in this branch.
                    _floatingScalingUnitsConnParamProvider.AddConnectorParameter(CONNECTOR_ID, FLOATING_SCALING_UNITS_ID, nameof(FloatingScalingUnits),
                        string.Empty, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:LREAL");
                    _floatingScalingUnits.Value = value;
                }
                // Passes the new value directly, so the ratio uses it even if the getter would
                // still fall back to ScalingUnits.
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture), value);
                TriggerEvent();
            }
        }

        public EncoderType EncoderType
        {
            get
            {
                return _encoderType.Value;
            }
            set
            {
                // No recalculation and no event, unlike the scaling setters.
                _encoderType.Value = value;
            }
        }

        public string Identifier => _identifier;

        /// <summary>
        /// A fixed name, independent of the identifier.
        /// </summary>
        public string AxisName => "Encoder";

        #endregion

        public void LoadConfiguration()
        {
            LoadConfigData();
        }




        #region IFreeEncoderAxisConfig Members
        /// <summary>
        /// Fixed at 1, so GearOutput1 and MotorTurns2 are the only adjustable gear terms in the
        /// ratio.
        /// </summary>
        public uint GearOutput2 => 1;

        public uint MotorTurns1 => 1;

        /// <summary>
        /// This and LinearMovementUnit are in-memory auto-properties that are not backed by any
        /// device parameter.
        /// </summary>
        public SMMotorType MotorType { get; set; }

        public MovementDistanceUnit LinearMovementUnit { get; set; }





        #endregion






    }
}
