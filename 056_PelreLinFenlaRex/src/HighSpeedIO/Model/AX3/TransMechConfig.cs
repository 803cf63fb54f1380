/*
 * Models a transmission mechanism's scaling setup as typed components, each bound to one connector
 * parameter of a device object. It keeps the drive's technical-units ratio in step with those
 * components. The constructor creates every component, and InitData loads each one and registers
 * it in the sub-component dictionary under its property name. Setting any scaling input
 * (increments, motor turns, gear outputs, units, mechanism type, floating units) stores it,
 * recomputes RatioTechUnitsNum and RatioTechUnitsDenom through UpdateRatioPara, and raises
 * OnTransMechChanged. The floating-units parameter is optional: without it, reads fall back to the
 * integer scaling units, and the first write creates it.
 */
using PELTELOR.ElreVia.DeviceObject;
using System;
using System.Collections.Generic;
using System.Globalization;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    public class TransMechConfig : BoolComponent, ITransMechConfig, ITransMechBasicConfig, IInvertDirectionConfig
    {
        #region Private Fields
        /// <summary>
        /// Every parameter in this class is read and written through this one connector.
        /// </summary>
        private const int CONNECTOR_ID = 0;

        // Mechanism PLC type
        private const long MECHANISM_TYPE_ID = 0x80000008;

        // Scaling parameters
        private const long SCALING_INCS_ID = 5000U;
        private const long SCALING_ENCODER_TURNS1 = 5001U;
        private const long SCALING_ENCODER_TURNS2 = 5002U;
        private const long SCALING_GEAR_OUTPUT1 = 5003U;
        private const long SCALING_GEAR_OUTPUT2 = 5004U;
        private const long SCALING_UNITS_ID = 5005U;

        // Useful encoder parameter
        private const long RATIO_TECH_UNITS_DENOM = 1051U;
        private const long RATIO_TECH_UNITS_NUM = 1052U;

        // Floating scaling parameter ID
        private const long FLOATING_SCALING_UNITS_ID = 0x8000000C;

        // Forward reference enabled ID
        private const long REVERSE_ENABLED_ID = 0x80000002;
        #endregion

        #region Private Variables
        private readonly IDeviceObjectProvider _deviceObjectProvider;
        /// <summary>
        /// Kept apart from its component so the class can test for, and later add, the optional
        /// floating-units parameter.
        /// </summary>
        protected ConnectorParameterProvider _floatingScalingUnitsConnParamProvider;
        #endregion Private Variables

        #region Protected Variables
        protected EnumComponent<ReverseType> _invertDirection;

        protected EnumComponent<MechanismType> _mechanismType;
        protected Int32Component _scalingIncs;
        protected UInt32Component _motorTurns1;
        protected Int32Component _gearOutput1;
        protected UInt32Component _gearOutput2;
        protected Int32Component _motorTurns2;
        protected Int32Component _scalingUnits;
        private readonly UInt64Component _ratioTechUnitsDenom;
        private readonly Int64Component _ratioTechUnitsNum;
        protected DoubleComponent _floatingScalingUnits;
        #endregion Protected Variables
        #region Public Methods
        #region 线性轴用参数
        /// <summary>
        /// Plain auto-property starting at 1, not backed by a device parameter.
        /// </summary>
        public int LinearEncoderMPP { get; set; } = 1;
        #endregion
        /// <summary>
        /// Passes null to the base component; all scaling state lives in the sub-components built
        /// below, and InitData must run only after they all exist.
        /// </summary>
        public TransMechConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier) : base(null)
        {

            _deviceObjectProvider = devObjProvider;
            // Must be created before InitData, because LoadProperty adds each component to it.
            _subComponents = new Dictionary<string, IConfigurableComponent>();

            _mechanismType = new EnumComponent<MechanismType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, MECHANISM_TYPE_ID));
            _scalingIncs = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, SCALING_INCS_ID));
            _motorTurns1 = new UInt32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, SCALING_ENCODER_TURNS1));
            _motorTurns2 = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, SCALING_ENCODER_TURNS2));
            _gearOutput1 = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, SCALING_GEAR_OUTPUT1));
            _gearOutput2 = new UInt32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, SCALING_GEAR_OUTPUT2));
            _scalingUnits = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, SCALING_UNITS_ID));
            _ratioTechUnitsDenom = new UInt64Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, RATIO_TECH_UNITS_DENOM));
            _ratioTechUnitsNum = new Int64Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, RATIO_TECH_UNITS_NUM));
            _floatingScalingUnitsConnParamProvider = new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, FLOATING_SCALING_UNITS_ID);
            _floatingScalingUnits = new DoubleComponent(_floatingScalingUnitsConnParamProvider);

            _invertDirection = new EnumComponent<ReverseType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, REVERSE_ENABLED_ID));

            InitData();
        }
        #endregion Public Methods

        #region Public Methods
        /// <summary>
        /// Reloads the component data through the base class, then recomputes the ratio from the
        /// freshly loaded increments and effective floating units. The stored ratio stays as loaded
        /// if UpdateRatioPara rejects those inputs.
        /// </summary>
        public void LoadConfiguration()
        {
            LoadConfigData();
            this.UpdateRatioPara(Convert.ToInt32(this.ScalingIncs, CultureInfo.InvariantCulture), this.FloatingScalingUnits);
        }

        /// <summary>
        /// The floating-units component is loaded and registered only when the device object
        /// already has that parameter; the others are always loaded.
        /// </summary>
        private void InitData()
        {
            LoadProperty(_mechanismType, nameof(MechanismType));
            LoadProperty(_scalingIncs, nameof(ScalingIncs));
            LoadProperty(_motorTurns1, nameof(MotorTurns1));
            LoadProperty(_motorTurns2, nameof(MotorTurns2));
            LoadProperty(_gearOutput1, nameof(GearOutput1));
            LoadProperty(_gearOutput2, nameof(GearOutput2));
            LoadProperty(_scalingUnits, nameof(ScalingUnits));
            LoadProperty(_ratioTechUnitsDenom, nameof(RatioTechUnitsDenom));
            LoadProperty(_ratioTechUnitsNum, nameof(RatioTechUnitsNum));
            LoadProperty(_invertDirection, nameof(InvertDirection));
            if (_floatingScalingUnitsConnParamProvider.ContainsParameter(FLOATING_SCALING_UNITS_ID))
            {
                LoadProperty(_floatingScalingUnits, nameof(FloatingScalingUnits));
            }
        }
        #endregion Public Methods
        #region ITransMechConfig
        #region Public Properties

        /// <summary>
        /// Returns Guid.Empty when there is no provider or the provider returns no device object to
        /// read.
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
        public bool InvertDirection
        {
            // Any stored value other than ReverseType.ON reads as false.
            get { return _invertDirection.Value.Equals(ReverseType.ON); }
            set
            {
                if (value.Equals(_invertDirection.Value))
                    return;
                _invertDirection.Value = value ? ReverseType.ON : ReverseType.OFF;
                // A trial calculation with the new direction comes first. UpdateRatioPara rewrites
                // the stored ratio only when that calculation succeeds and its denominator and
                // absolute numerator match the stored values.
                var paraFloatingScalingUnits = Utility.CalculateFloatingScallingUnits(MechanismType, FloatingScalingUnits);

                // Calculate ratioTechUnitsNum and ratioTechUnitsDenom
                if (Utility.CreateRatioTechUnitsDriveByFloat(
                        Convert.ToInt32(this.ScalingIncs, CultureInfo.CurrentCulture),
                        Convert.ToInt64(MotorTurns1), Convert.ToInt64(MotorTurns2),
                        Convert.ToInt64(GearOutput1), Convert.ToInt64(GearOutput2),
                        paraFloatingScalingUnits,
                        value, out var numResult, out var denomResult) &&
                    Convert.ToUInt64(denomResult) == RatioTechUnitsDenom &&
                    Math.Abs(numResult) == Math.Abs(RatioTechUnitsNum))
                {
                    UpdateRatioPara(Convert.ToInt32(this.ScalingIncs, CultureInfo.InvariantCulture), this.FloatingScalingUnits);
                }

                // The change event fires whether or not the ratio was rewritten.
                TriggerEvent();
            }
        }

        public MechanismType MechanismType
        {
            get => _mechanismType.Value;
            set
            {
                if (value.Equals(_mechanismType.Value))
                    return;
                _mechanismType.Value = value;
                // The mechanism type affects how Utility.CalculateFloatingScallingUnits converts
                // the units, so the ratio is recomputed.
                UpdateRatioPara(Convert.ToInt32(this.ScalingIncs, CultureInfo.CurrentCulture), this.FloatingScalingUnits);
                TriggerEvent();
            }
        }

        public string ScalingIncs
        {
            // Exposed as text for editing; the underlying parameter is a 32-bit integer, formatted
            // and parsed with the current culture.
            get => _scalingIncs.Value.ToString(CultureInfo.CurrentCulture);
            set
            {
                if (value.Equals(_scalingIncs.Value.ToString(CultureInfo.CurrentCulture)))
                    return;
                // Convert.ToInt32 throws on text that is not an integer or is outside Int32 range,
                // and the parameter then stays unchanged.
                _scalingIncs.Value = Convert.ToInt32(value, CultureInfo.CurrentCulture);
                // Uses the integer just stored instead of parsing the string again.
                UpdateRatioPara(_scalingIncs.Value, this.FloatingScalingUnits);
                TriggerEvent();
            }
        }

        public string ScalingIncsTooltip => _scalingIncs.Description;

        public uint MotorTurns1
        {
            get => _motorTurns1.Value;
            set
            {
                if (value.Equals(_motorTurns1.Value))
                    return;
                _motorTurns1.Value = value;
                // Recomputing after each input change keeps the ratio parts derived from the
                // current inputs; the other scaling setters repeat this pattern.
                UpdateRatioPara(Convert.ToInt32(this.ScalingIncs, CultureInfo.CurrentCulture), this.FloatingScalingUnits);
                TriggerEvent();
            }
        }

        public int GearOutput1
        {
            get => _gearOutput1.Value;
            set
            {
                if (value.Equals(_gearOutput1.Value))
                    return;
                _gearOutput1.Value = value;
                UpdateRatioPara(Convert.ToInt32(this.ScalingIncs, CultureInfo.CurrentCulture), this.FloatingScalingUnits);
                TriggerEvent();
            }
        }

        public string GearOutput1Tooltip => _gearOutput1.Description;

        public uint GearOutput2
        {
            get => _gearOutput2.Value;
            set
            {
                if (value.Equals(_gearOutput2.Value))
                    return;
                _gearOutput2.Value = value;
                UpdateRatioPara(Convert.ToInt32(this.ScalingIncs, CultureInfo.CurrentCulture), this.FloatingScalingUnits);
                TriggerEvent();
            }
        }

        public int MotorTurns2
        {
            get => _motorTurns2.Value;
            set
            {
                if (value.Equals(_motorTurns2.Value))
                    return;
                _motorTurns2.Value = value;
                UpdateRatioPara(Convert.ToInt32(this.ScalingIncs, CultureInfo.CurrentCulture), this.FloatingScalingUnits);
                TriggerEvent();
            }
        }

        public string MotorTurns2Tooltip => _motorTurns2.Description;

        public int ScalingUnits
        {
            get => _scalingUnits.Value;
            set
            {
                if (value.Equals(_scalingUnits.Value))
                    return;
                _scalingUnits.Value = value;
                UpdateRatioPara(Convert.ToInt32(this.ScalingIncs, CultureInfo.CurrentCulture), this.FloatingScalingUnits);
                TriggerEvent();
            }
        }

        public string ScalingUnitsTooltip => _scalingUnits.Description;


        /// <summary>
        /// Unlike the scaling inputs, writing either ratio part neither recomputes anything nor
        /// raises OnTransMechChanged; UpdateRatioPara sets both.
        /// </summary>
        public ulong RatioTechUnitsDenom
        {
            get => _ratioTechUnitsDenom.Value;
            set
            {
                if (value.Equals(_ratioTechUnitsDenom.Value))
                    return;
                _ratioTechUnitsDenom.Value = value;
            }
        }

        public long RatioTechUnitsNum
        {
            get => _ratioTechUnitsNum.Value;
            set
            {
                if (value.Equals(_ratioTechUnitsNum.Value))
                    return;
                _ratioTechUnitsNum.Value = value;
            }
        }

        public virtual double FloatingScalingUnits
        {
            get
            {
                // Without the optional parameter, the integer ScalingUnits stands in, e.g. 360
                // reads as 360.0.
                if (_floatingScalingUnitsConnParamProvider.ContainsParameter(FLOATING_SCALING_UNITS_ID))
                {
                    return _floatingScalingUnits.Value;
                }
                return Convert.ToDouble(_scalingUnits.Value);
            }
            set
            {
                if (_floatingScalingUnitsConnParamProvider.ContainsParameter(FLOATING_SCALING_UNITS_ID))
                {
                    if (value.Equals(_floatingScalingUnits.Value))
                        return;
                    _floatingScalingUnits.Value = value;
                }
                else
                {
                    // On first write the parameter is added to the device object as read-write
                    // LREAL, so later reads and writes use it directly; this path makes no
                    // equality check.
                    _floatingScalingUnitsConnParamProvider.AddConnectorParameter(CONNECTOR_ID, FLOATING_SCALING_UNITS_ID, nameof(FloatingScalingUnits),
                        string.Empty, AccessRight.Read, AccessRight.ReadWrite, ChannelType.None, "std:LREAL");
                    _floatingScalingUnits.Value = value;
                }
                // Passes the new value directly rather than reading the property back.
                UpdateRatioPara(Convert.ToInt32(this.ScalingIncs, CultureInfo.CurrentCulture), value);
                TriggerEvent();
            }
        }

        public bool IsScalingIncsReadOnly { get; } = false;
        #endregion
        #region Private Methods

        /// <summary>
        /// Loads the component's stored data and stores it under propertyName, replacing any
        /// earlier entry so a repeated load does not throw on a duplicate key. It returns the load
        /// result, which InitData ignores.
        /// </summary>
        private bool LoadProperty<T>(IConfigurableComponent<T> property, string propertyName)
            where T : struct
        {
            var result = property.LoadConfigData();
            if (_subComponents.ContainsKey(propertyName))
            {
                _subComponents[propertyName] = property;
                return result;
            }

            _subComponents.Add(propertyName, property);
            return result;
        }
        #endregion

        #region Interface Methods
        /// <summary>
        /// Returns early, leaving the old ratio in place, when increments, units, GearOutput1 or
        /// MotorTurns2 is not positive, e.g. GearOutput1 = 0. Otherwise it converts the units for
        /// the mechanism type and stores the new numerator and denominator only if Utility reports
        /// success. The current InvertDirection is passed in, so the result follows the direction.
        /// </summary>
        public void UpdateRatioPara(int scalingIncs, double scalingUnits)
        {
            if (scalingIncs <= 0 || scalingUnits <= 0.0 || GearOutput1 <= 0 || MotorTurns2 <= 0)
            {
                return;
            }
            scalingUnits = Utility.CalculateFloatingScallingUnits(MechanismType, scalingUnits);

            if (Utility.CreateRatioTechUnitsDriveByFloat(scalingIncs, MotorTurns1, MotorTurns2, GearOutput1, GearOutput2, scalingUnits, InvertDirection,
                    out long numResult, out long denomResult))
            {
                // Convert.ToUInt64 throws on a negative denominator.
                RatioTechUnitsDenom = Convert.ToUInt64(denomResult);
                RatioTechUnitsNum = numResult;
            }
        }

        /// <summary>
        /// Runs the same guard and calculation as UpdateRatioPara on candidate values but stores
        /// nothing; MechanismType and InvertDirection still come from the current state.
        /// </summary>
        public bool IsValid(int scalingIncs, double scalingUnits,
            int gearOutput1, uint gearOutput2, uint motorTurns1, int motorTurns2)
        {
            if (scalingIncs <= 0 || scalingUnits <= 0.0 || gearOutput1 <= 0 || motorTurns2 <= 0)
            {
                return false;
            }
            scalingUnits = Utility.CalculateFloatingScallingUnits(MechanismType, scalingUnits);
            return Utility.CreateRatioTechUnitsDriveByFloat(scalingIncs, motorTurns1, motorTurns2, gearOutput1, gearOutput2, scalingUnits, InvertDirection,
                out _, out _);
        }

        /// <summary>
        /// This overload takes integer scaling units and returns true for any input; calls passing
        /// a double, like IsValid(int) below, resolve to the public overload.
        /// </summary>
        protected bool IsValid(int scalingIncs, int scalingUnits,
            int GearOutput1, uint GearOutput2, uint MotorTurns1, int MotorTurns2)
        {
            return true;
        }
        #endregion

        /// <summary>
        /// Checks a candidate increment count together with all the other current inputs and the
        /// effective floating units.
        /// </summary>
        public bool IsValid(int scalingIncs)
        {
            return this.IsValid(scalingIncs, FloatingScalingUnits,
                GearOutput1, GearOutput2, MotorTurns1, MotorTurns2);
        }
        #endregion
        #region Events
        public event TransMechChangedEventHandler OnTransMechChanged;
        /// <summary>
        /// Raises OnTransMechChanged with null event data; nothing happens when no handler is
        /// attached.
        /// </summary>
        protected void TriggerEvent()
        {
            OnTransMechChanged?.Invoke(this, null);
        }
        #endregion

        #region ITransMechBasicConfig
        /// <summary>
        /// Fixed name, not read from the device object.
        /// </summary>
        public string AxisName => "Common";
        /// <summary>
        /// MotorType and LinearMovementUnit are in-memory values with no device parameter behind
        /// them.
        /// </summary>
        public SMMotorType MotorType { get; set; }
        public MovementDistanceUnit LinearMovementUnit { get; set; }
        #endregion
    }
}
