/*
 * Exposes the transmission-mechanism and scaling settings of a motion axis, with each value bound
 * to one parameter on the axis connector of a device object. The constructor builds one typed
 * component per parameter, and InitData loads each one and registers it by name in the shared
 * sub-component map. The property setters write the component and then recompute the
 * technical-units ratio (numerator and denominator) from the current scaling inputs. They then
 * raise OnTransMechChanged. Some parameters may be missing from the device: their getters return a
 * fallback, and their setters first create the parameter, then load and register it, and only then
 * write it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using Utility = PelreLin.FenlaRex.ControlLib.Utility;

namespace PelreLin.FenlaRex.SoftMotionAxis.Model
{
    /// <summary>
    /// The class itself is a BoolComponent built with a null provider; all real data lives in the
    /// sub-components created below.
    /// </summary>
    public class TransMechConfig : BoolComponent, ITransMechConfig, ITransMechBasicConfig, IInvertDirectionConfig
    {
        protected ConnectorParameterProvider _motorTurns1ConnParamProvider;
        protected ConnectorParameterProvider _motorTurns2ConnParamProvider;
        protected ConnectorParameterProvider _gearOutput1ConnParamProvider;
        protected ConnectorParameterProvider _gearOutput2ConnParamProvider;
        protected ConnectorParameterProvider _floatingScalingUnitsConnParamProvider;

        protected ConnectorParameterProvider _mechanismTypeConnParamProvider;
        protected ConnectorParameterProvider _motorTypeConnParamProvider;
        protected ConnectorParameterProvider _linearEncoderMPPConnParamProvider;
        protected ConnectorParameterProvider _linearMovementUnitConnParamProvider;
        protected ConnectorParameterProvider _scalingIncsConnParamProvider;
        protected ConnectorParameterProvider _invertDirectionConnParamProvider;

        /// <summary>
        /// In this class it is read only by ObjectGuid; every component gets its own provider built
        /// from the same source.
        /// </summary>
        private readonly IDeviceObjectProvider _deviceObjectProvider;

        protected EnumComponent<MechanismType> _mechanismType;
        protected EnumComponent<SMMotorType> _motorType;
        protected EnumComponent<MovementDistanceUnit> _linearMovementUnit;
        protected Int32Component _linearEncoderMPP;
        protected Int32Component _ScalingIncs;
        protected Int32Component _gearOutput1;
        protected UInt32Component _gearOutput2;
        protected UInt32Component _motorTurns1;
        protected Int32Component _motorTurns2;
        protected Int32Component _scalingUnits;
        protected DoubleComponent _floatingScalingUnits;
        /// <summary>
        /// The denominator is unsigned and the numerator signed; the denominator's long result is
        /// converted with Convert.ToUInt64, which throws OverflowException if it is negative.
        /// </summary>
        private readonly UInt64Component _ratioTechUnitsDenom;
        private readonly Int64Component _ratioTechUnitsNum;
        protected BoolComponent _invertDirection;

        /// <summary>
        /// Every component is bound to the same device object identifier (null by default) and the
        /// axis connector, and each uses its own parameter id.
        /// </summary>
        public TransMechConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier = null) : base(null)
        {
            _deviceObjectProvider = devObjProvider;

            // Must exist before InitData runs, because LoadProperty registers every loaded
            // component in this map.
            _subComponents = new Dictionary<string, IConfigurableComponent>();

            _mechanismType = new EnumComponent<MechanismType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.TRANS_MECH_PARAMETER_ID));

            // The providers kept in fields are the ones whose parameter presence is checked later
            // by a getter or setter.
            _motorTypeConnParamProvider = new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.MOTOR_SELECTION);
            _motorType = new EnumComponent<SMMotorType>(_motorTypeConnParamProvider);

            _linearEncoderMPPConnParamProvider = new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.LINEAR_MOTOR_MPP);
            _linearEncoderMPP = new Int32Component(_linearEncoderMPPConnParamProvider);

            _linearMovementUnitConnParamProvider = new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.LINEAR_MOVEMENT_UNIT);
            _linearMovementUnit = new EnumComponent<MovementDistanceUnit>(_linearMovementUnitConnParamProvider);

            _ScalingIncs = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.SCALING_INCS_ID));
            _motorTurns1ConnParamProvider = new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.SCALING_MOTOR_TURNS1);
            _motorTurns1 = new UInt32Component(_motorTurns1ConnParamProvider);
            _motorTurns2 = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.SCALING_MOTOR_TURNS2));
            _gearOutput1 = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.SCALING_GEAR_OUTPUT1));
            _gearOutput2ConnParamProvider = new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.SCALING_GEAR_OUTPUT2);
            _gearOutput2 = new UInt32Component(_gearOutput2ConnParamProvider);
            _scalingUnits = new Int32Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.SCALING_UNITS_ID));
            _ratioTechUnitsDenom = new UInt64Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.RATIO_TECH_UNITS_DENOM));
            _ratioTechUnitsNum = new Int64Component(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.RATIO_TECH_UNITS_NUM));
            _invertDirection = new BoolComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, Constants.SCALING_INVERT_DIRECTION));

            _floatingScalingUnitsConnParamProvider = new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID,
                        Constants.FLOATING_SCALING_UNITS_ID);
            _floatingScalingUnits = new DoubleComponent(_floatingScalingUnitsConnParamProvider);
            // Runs last, so every component referenced by InitData has already been created.
            InitData();
        }

        public Guid ObjectGuid
        {
            get
            {
                // Returns Guid.Empty when the provider is null or gives no device object to read.
                var devObj = _deviceObjectProvider?.GetDeviceObjectToRead();
                return devObj?.MetaObject.ObjectGuid ?? Guid.Empty;
            }
        }

        public virtual void LoadConfiguration()
        {
            LoadConfigData();
        }

        #region LOAD VALUE
        /// <summary>
        /// Loads each component's data and registers it under its property name. The floating
        /// scaling units are loaded only if the device already has that parameter; if not, they
        /// stay unregistered until the FloatingScalingUnits setter adds the parameter.
        /// </summary>
        private void InitData()
        {
            LoadProperty(_mechanismType, "MechanismType");
            LoadProperty(_motorType, "MotorType");
            LoadProperty(_linearEncoderMPP, "LinearEncoderMPP");
            LoadProperty(_linearMovementUnit, "LinearMovementUnit");
            LoadProperty(_ScalingIncs, "ScalingIncs");
            LoadProperty(_motorTurns1, "MotorTurns1");
            LoadProperty(_motorTurns2, "MotorTurns2");
            LoadProperty(_gearOutput1, "GearOutput1");
            LoadProperty(_gearOutput2, "GearOutput2");
            LoadProperty(_scalingUnits, "ScalingUnits");
            LoadProperty(_ratioTechUnitsDenom, "RatioTechUnitsDenom");
            LoadProperty(_ratioTechUnitsNum, "RatioTechUnitsNum");
            LoadProperty(_invertDirection, "InvertDirection");
            if (_floatingScalingUnitsConnParamProvider.ContainsParameter(Constants.FLOATING_SCALING_UNITS_ID))
            {
                LoadProperty(_floatingScalingUnits, "FloatingScalingUnits");
            }
        }
        #endregion

        #region PARAMETER EDIT

        public virtual MechanismType MechanismType
        {
            get
            {
                return _mechanismType.Value;
            }
            set
            {
                // Assigning the current value does nothing and raises no event; this pattern
                // repeats in the setters below.
                if (value.Equals(_mechanismType.Value))
                    return;

                _mechanismType.Value = value;
                // The mechanism type is an input to the floating-scaling-unit conversion in
                // UpdateRatioPara, so the ratio is recomputed. ScalingIncs is parsed back from its
                // string form here and in the other setters.
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));

                TriggerEvent();
            }
        }

        public virtual SMMotorType MotorType
        {
            get
            {
                // A device without the motor selection parameter reports DeltaSPM.
                if (!_motorTypeConnParamProvider.ContainsParameter(Constants.MOTOR_SELECTION))
                {
                    return SMMotorType.DeltaSPM;
                }
                return _motorType.Value;
            }
            set
            {
                if (_motorTypeConnParamProvider.ContainsParameter(Constants.MOTOR_SELECTION))
                {
                    if (value.Equals(_motorType.Value))
                        return;

                    _motorType.Value = value;
                }
                else
                {
                    // The missing parameter is created on the axis connector with an empty
                    // default. LoadProperty then binds and registers the component, and only after
                    // that is the new value written to it.
                    _motorTypeConnParamProvider.AddConnectorParameter(
                        connectorName: Constants.AXIS_CONNECTOR_ID,
                        parameterName: Constants.MOTOR_SELECTION,
                        text: Constants.PARAMETER_NAME_MOTOR_SELECTION,
                        defaultValue: string.Empty,
                        readRight: AccessRight.None,
                        writeRight: AccessRight.Read,
                        channelType: ChannelType.None,
                        type: "std:INT");
                    LoadProperty(_motorType, "MotorType");
                    _motorType.Value = value;
                }

                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));

                TriggerEvent();
            }
        }

        public virtual MovementDistanceUnit LinearMovementUnit
        {
            get
            {
                // A device without the movement unit parameter reports m.
                if (!_linearMovementUnitConnParamProvider.ContainsParameter(Constants.LINEAR_MOVEMENT_UNIT))
                {
                    return MovementDistanceUnit.m;
                }
                return _linearMovementUnit.Value;
            }
            set
            {
                if (_linearMovementUnitConnParamProvider.ContainsParameter(Constants.LINEAR_MOVEMENT_UNIT))
                {
                    if (value.Equals(_linearMovementUnit.Value))
                        return;

                    _linearMovementUnit.Value = value;
                }
                else
                {
                    _linearMovementUnitConnParamProvider.AddConnectorParameter(
                        connectorName: Constants.AXIS_CONNECTOR_ID,
                        parameterName: Constants.LINEAR_MOVEMENT_UNIT,
                        text: Constants.PARAMETER_NAME_LINEAR_MOVEMENT_UNIT,
                        defaultValue: string.Empty,
                        readRight: AccessRight.None,
                        writeRight: AccessRight.Read,
                        channelType: ChannelType.None,
                        type: "std:INT");
                    LoadProperty(_linearMovementUnit, "LinearMovementUnit");
                    _linearMovementUnit.Value = value;
                }

                // Unlike the other setters, this one does not recompute the ratio. It raises the
                // event with MovementUnitChangedEventArgs(true) instead of null, so handlers can
                // tell a unit change apart.
                TriggerEvent(new MovementUnitChangedEventArgs(true));
            }
        }

        public virtual int LinearEncoderMPP
        {
            get
            {
                // The getter returns the component value with no presence check and no fallback;
                // only the setter checks whether the parameter exists.
                return _linearEncoderMPP.Value;
            }
            set
            {
                if (_linearEncoderMPPConnParamProvider.ContainsParameter(Constants.LINEAR_MOTOR_MPP))
                {
                    if (value.Equals(_linearEncoderMPP.Value))
                        return;

                    _linearEncoderMPP.Value = value;
                }
                else
                {
                    _linearEncoderMPPConnParamProvider.AddConnectorParameter(
                        connectorName: Constants.AXIS_CONNECTOR_ID,
                        parameterName: Constants.LINEAR_MOTOR_MPP,
                        text: Constants.PARAMETER_NAME_LINEAR_ENCODER_MPP,
                        defaultValue: string.Empty,
                        readRight: AccessRight.None,
                        writeRight: AccessRight.Read,
                        channelType: ChannelType.None,
                        type: "std:INT");
                    LoadProperty(_linearEncoderMPP, "LinearEncoderMPP");
                    _linearEncoderMPP.Value = value;
                }

                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));
                TriggerEvent();
            }
        }

        public virtual bool IsScalingIncsReadOnly
        {
            get
            {
                AccessRight scalingIncsAccessRight;
                // If the access right cannot be read, the field is treated as read-only; a right
                // of None or Read also means read-only, and any other right makes it editable.
                if (!_ScalingIncs.GetAccessRight(false, out scalingIncsAccessRight))
                    return true;

                var isReadOnly = ((scalingIncsAccessRight == AccessRight.None) || (scalingIncsAccessRight == AccessRight.Read));
                return isReadOnly;
            }
        }

        public virtual string ScalingIncs
        {
            // The getter formats with the invariant culture, and the setter compares and parses
            // with the current culture.
            get { return _ScalingIncs.Value.ToString(CultureInfo.InvariantCulture); }//Call for each time we need to _ScalingIncs information
            set
            {
                if (String.Equals(value, _ScalingIncs.Value.ToString(CultureInfo.CurrentCulture), StringComparison.CurrentCulture))
                    return;
                // Convert.ToInt32 throws FormatException for non-numeric text and
                // OverflowException for values outside Int32; in both cases the stored value is
                // not changed. For example, "4096" is stored as 4096.
                _ScalingIncs.Value = Convert.ToInt32(value, CultureInfo.CurrentCulture);//update _ScalingIncs information
                // Reads the value just stored back through the getter, so the ratio uses the new
                // increments.
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));

                TriggerEvent();
            }
        }

        public string ScalingIncsTooltip
        {
            get
            {
                return _ScalingIncs.Description;
            }
        }

        public virtual int GearOutput1
        {
            get
            {
                return _gearOutput1.Value;
            }
            set
            {
                if (value.Equals(_gearOutput1.Value))
                    return;

                _gearOutput1.Value = value;
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));

                TriggerEvent();
            }
        }

        public virtual uint GearOutput2
        {
            get
            {
                // A device without the second gear output parameter reports 1. The setter below
                // does no presence check and writes the component directly; MotorTurns1 behaves
                // the same way.
                if (!_gearOutput2ConnParamProvider.ContainsParameter(Constants.SCALING_GEAR_OUTPUT2))
                {
                    return 1;
                }
                return _gearOutput2.Value;
            }
            set
            {
                if (value.Equals(_gearOutput2.Value))
                    return;

                _gearOutput2.Value = value;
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

        public virtual uint MotorTurns1
        {
            get
            {
                if (!_motorTurns1ConnParamProvider.ContainsParameter(Constants.SCALING_MOTOR_TURNS1))
                {
                    return 1;
                }
                return _motorTurns1.Value;
            }
            set
            {
                if (value.Equals(_motorTurns1.Value))
                    return;

                _motorTurns1.Value = value;
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));

                TriggerEvent();
            }
        }

        public virtual int MotorTurns2
        {
            get
            {
                return _motorTurns2.Value;
            }
            set
            {
                if (value.Equals(_motorTurns2.Value))
                    return;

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

        public virtual int ScalingUnits
        {
            get
            {
                return _scalingUnits.Value;
            }
            set
            {
                if (value.Equals(_scalingUnits.Value))
                    return;

                _scalingUnits.Value = value;
                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));

                TriggerEvent();
            }
        }

        public virtual double FloatingScalingUnits
        {
            get
            {
                // Without the floating parameter, the integer ScalingUnits is used; for example,
                // 360 gives 360.0. Because UpdateRatioPara reads this property, the ratio uses the
                // float value when it exists and the integer value otherwise.
                if (!_floatingScalingUnitsConnParamProvider.ContainsParameter(Constants.FLOATING_SCALING_UNITS_ID))
                {
                    return Convert.ToDouble(_scalingUnits.Value);
                }
                return _floatingScalingUnits.Value;
            }
            set
            {
                if (_floatingScalingUnitsConnParamProvider.ContainsParameter(Constants.FLOATING_SCALING_UNITS_ID))
                {
                    if (value.Equals(_floatingScalingUnits.Value))
                        return;

                    _floatingScalingUnits.Value = value;
                }
                else
                {
                    // Created as an LREAL parameter with the access rights given here. It is then
                    // loaded, registered under "FloatingScalingUnits" and written.
                    _floatingScalingUnitsConnParamProvider.AddConnectorParameter(Constants.AXIS_CONNECTOR_ID,
                        Constants.FLOATING_SCALING_UNITS_ID,
                        "FloatingScalingUnits",
                        string.Empty,
                        AccessRight.Read,
                        AccessRight.ReadWrite,
                        ChannelType.None,
                        "std:LREAL");

                    LoadProperty(_floatingScalingUnits, "FloatingScalingUnits");
                    _floatingScalingUnits.Value = value;

                }

                UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));

                TriggerEvent();
            }
        }

        /// <summary>
        /// Converts the current FloatingScalingUnits for the given mechanism type; the overload
        /// below converts an explicit value instead.
        /// </summary>
        protected double CalculateFloatingScallingUnits(MechanismType mechanismType)
        {
            return ControlLib.Utility.Utility.CalculateFloatingScallingUnits(mechanismType, FloatingScalingUnits);
        }

        protected double CalculateFloatingScallingUnits(MechanismType mechanismType, double scalingUnits)
        {
            return ControlLib.Utility.Utility.CalculateFloatingScallingUnits(mechanismType, scalingUnits);
        }

        public string ScalingUnitsTooltip
        {
            get
            {
                return _scalingUnits.Description;
            }
        }

        public virtual ulong RatioTechUnitsDenom
        {
            get
            {
                return _ratioTechUnitsDenom.Value;
            }
            // The setter only stores the value and raises no event; UpdateRatioPara writes the
            // ratio through this property and RatioTechUnitsNum.
            set
            {
                if (value.Equals(_ratioTechUnitsDenom.Value))
                    return;

                _ratioTechUnitsDenom.Value = value;
            }
        }

        public virtual long RatioTechUnitsNum
        {
            get
            {
                return _ratioTechUnitsNum.Value;
            }
            set
            {
                if (value.Equals(_ratioTechUnitsNum.Value))
                    return;

                _ratioTechUnitsNum.Value = value;
            }
        }

        public virtual bool InvertDirection
        {
            get
            {
                return _invertDirection.Value;
            }
            set
            {
                if (value.Equals(_invertDirection.Value))
                    return;
                // Computed with the current mechanism type and scaling units before the direction
                // flag changes.
                var tmpFloatingScalingUnits = CalculateFloatingScallingUnits(MechanismType);

                _invertDirection.Value = value;
                long num;
                long denom;
                // Builds a trial ratio using the new direction. The stored ratio is recomputed
                // only if the trial succeeds and matches the stored denominator and the size of
                // the stored numerator. For example, stored 10/3 with trial -10/3 updates, but a
                // trial of 20/3 leaves the stored ratio unchanged. The event is raised in every
                // case.
                if (ControlLib.Utility.Utility.CreateRatioTechUnitsDriveByFloat(Convert.ToInt32(ScalingIncs,CultureInfo.InvariantCulture), MotorTurns1, MotorTurns2, GearOutput1, GearOutput2, tmpFloatingScalingUnits, value, out num, out denom))
                {
                    if (Convert.ToUInt64(denom) == RatioTechUnitsDenom && Math.Abs(num) == Math.Abs(RatioTechUnitsNum))
                    {
                        UpdateRatioPara(Convert.ToInt32(ScalingIncs, CultureInfo.CurrentCulture));
                    }
                }

                TriggerEvent();
            }
        }

        public string AxisName
        {
            // Constant label, with no device lookup.
            get { return "Common"; }
        }

        /// <summary>
        /// Loads the component's data and registers it under the name. If the name already exists,
        /// the entry is replaced rather than added, so setters can reload a component after
        /// creating its parameter without Dictionary.Add throwing on the duplicate key. Returns the
        /// result of the load.
        /// </summary>
        protected bool LoadProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            if (property == null)
            {
                throw new ArgumentNullException("property");
            }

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

        #region Ratio Parameter Calculate

        /// <summary>
        /// The ratio is computed only when increments, scaling units, gear output 1 and motor turns
        /// 2 are all positive; the two unsigned inputs are not checked here. If a check fails or
        /// the utility returns false, the stored ratio stays as it was and nothing reports it.
        /// </summary>
        private void UpdateRatioPara(int scalingIncs, double scalingUnits, int gearOutput1, uint gearOutput2, uint motorTurns1, int motorTurns2)
        {
            if (scalingIncs > 0 && scalingUnits > 0 && gearOutput1 > 0 && motorTurns2 > 0)
            {
                // The scaling units are converted for the current mechanism type before the ratio
                // is built.
                scalingUnits = CalculateFloatingScallingUnits(MechanismType, scalingUnits);

                long num;
                long denom;
                if (ControlLib.Utility.Utility.CreateRatioTechUnitsDriveByFloat(scalingIncs, motorTurns1, motorTurns2, gearOutput1, gearOutput2, scalingUnits, InvertDirection, out num, out denom))
                {
                    // The new values go through the property setters, which raise no event; the
                    // caller raises the change event afterwards.
                    RatioTechUnitsDenom = Convert.ToUInt64(denom);
                    RatioTechUnitsNum = num;
                }
            }
        }

        /// <summary>
        /// Takes every input except the increments from the current properties, so callers pass
        /// only the increments, which may be new.
        /// </summary>
        protected void UpdateRatioPara(int scalingIncs)
        {
            UpdateRatioPara(scalingIncs, FloatingScalingUnits, GearOutput1, GearOutput2, MotorTurns1, MotorTurns2);
        }

        /// <summary>
        /// Runs the same checks and ratio calculation as UpdateRatioPara but writes nothing, so a
        /// candidate increment count can be tested before it is stored; for example, IsValid(0)
        /// returns false at once.
        /// </summary>
        public bool IsValid(int scalingIncs)
        {
            return IsValid(scalingIncs, FloatingScalingUnits, GearOutput1, GearOutput2, MotorTurns1, MotorTurns2);
        }

        private bool IsValid(int scalingIncs, double scalingUnits, int gearOutput1, uint gearOutput2, uint motorTurns1, int motorTurns2)
        {
            if (scalingIncs <= 0 || scalingUnits <= 0 || gearOutput1 <= 0 || motorTurns2 <= 0)
                return false;

            scalingUnits = ControlLib.Utility.Utility.CalculateFloatingScallingUnits(MechanismType, scalingUnits);

            long num, denom;
            return ControlLib.Utility.Utility.CreateRatioTechUnitsDriveByFloat(scalingIncs, motorTurns1, motorTurns2, gearOutput1, gearOutput2, scalingUnits, InvertDirection, out num, out denom);
        }

        /// <summary>
        /// Raised by the setters with null args, or with MovementUnitChangedEventArgs when the
        /// linear movement unit changes.
        /// </summary>
        public event TransMechChangedEventHandler OnTransMechChanged;

        protected void TriggerEvent()
        {
            // The null-conditional call makes raising the event a no-op when there are no
            // subscribers.
            OnTransMechChanged?.Invoke(this, null);
        }

        protected void TriggerEvent(EventArgs transConfigChanged)
        {
            OnTransMechChanged?.Invoke(this, transConfigChanged);
        }
        
        #endregion
    }
    /// <summary>
    /// Carries a single read-only flag fixed at construction. In this code it is created only by
    /// the LinearMovementUnit setter, always with true.
    /// </summary>
    public class MovementUnitChangedEventArgs : EventArgs
    {
        public MovementUnitChangedEventArgs(bool needUpdateScaling)
        {
            _needUpdateScaling = needUpdateScaling;
        }
        public bool NeedUpdateScaling { get { return _needUpdateScaling; } }
        readonly bool _needUpdateScaling;
    }
}
