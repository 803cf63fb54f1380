/*
 * Exposes an axis's general settings as typed properties, each backed by a component that reads
 * and writes one device parameter on connector 0 of the object named by devObjIdentifier. The
 * constructor builds every component, then InitData registers each one in the inherited
 * _subComponents dictionary under its public property's name, so other code can look the settings
 * up by name. Value properties pass through to the component's Value, and the Tooltip properties
 * return its Description. The one coupled setting is IsQuickStop, whose setter also overwrites
 * ErrorDeceleration before storing the new stop type.
 */
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.HighSpeedIO.Model.AX3
{
    // 042's enums (the interfaces this class implements name them), not this part's copies in Model.
    using QuickStopType = PelreLin.FenlaRex.ControlLib.QuickStopType;
    using VelocityRampType = PelreLin.FenlaRex.ControlLib.VelocityRampType;
    /// <summary>
    /// PO axis general configuration
    /// </summary>
    public class AxisGeneralSettingConfig : BoolComponent, IPoAxisGeneralConfig
    {
        private const int CONNECTOR_ID = 0;

        /// <summary>
        /// Device parameter IDs, one per component below; each is paired with CONNECTOR_ID when
        /// that component's ConnectorParameterProvider is built.
        /// </summary>
        private const long VIRTUAL_ENABLED_ID = 1040;
        private const long MOVEMENT_TYPE_ID = 1060;
        private const long MODE_TYPE_ID = 0x80000001;
        private const long POSITION_PERIOD_ID = 1061;
        private const long IS_SOFTWARE_LIMIT_ACTIVATER_ID = 1205;
        private const long LIMIT_POSITIVE_ID = 1200;
        private const long LIMIT_NEGATIVE_ID = 1201;
        private const long MAX_DECELERATION_ID = 1133;
        private const long RAMP_TYPE = 1062;
        private const long IS_QUICK_STOP_ID = 0x80000009;

        /// <summary>
        /// Error deceleration that the IsQuickStop setter writes for every stop type other than
        /// LimitProfile.
        /// </summary>
        private const long DEFAULT_DECELERATION_VALUE = 1000;

        #region Private Filed
        /// <summary>
        /// Each component holds its own ConnectorParameterProvider, and the properties below keep
        /// no separate copy of the values, so every get and set goes through the component.
        /// </summary>
        private readonly EnumComponent<ModeType> _poModeType;
        private readonly BoolComponent _virtualModeEanbled;

        private readonly EnumComponent<AxisType> _axisType;
        private readonly DoubleComponent _negative;
        private readonly DoubleComponent _positive;
        private readonly BoolComponent _isSoftwareLimitsActivated;

        private readonly DoubleComponent _moduloValue;

        private readonly DoubleComponent _errorDeceleration;

        private readonly EnumComponent<VelocityRampType> _velocityRampType;
        /// <summary>
        /// The quick-stop setting is held as a QuickStopType enum even though its property is named
        /// IsQuickStop.
        /// </summary>
        private readonly EnumComponent<QuickStopType> _isQuickStop;

        #endregion

        #region Construction

        /// <summary>
        /// Parameterized Constructor
        /// </summary>
        /// <param name="devObjProvider"></param>
        /// <param name="devObjIdentifier"></param>
        public AxisGeneralSettingConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier) : base(null)
        {
            // The dictionary is replaced before any component is registered, so only the entries
            // that InitData adds are present afterwards.
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            _poModeType = new EnumComponent<ModeType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, MODE_TYPE_ID));
            _virtualModeEanbled = new BoolComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, VIRTUAL_ENABLED_ID));

            _axisType = new EnumComponent<AxisType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, MOVEMENT_TYPE_ID));
            _negative = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, LIMIT_NEGATIVE_ID));
            _positive = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, LIMIT_POSITIVE_ID));
            _isSoftwareLimitsActivated = new BoolComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, IS_SOFTWARE_LIMIT_ACTIVATER_ID));

            _moduloValue = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, POSITION_PERIOD_ID));

            _errorDeceleration = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, MAX_DECELERATION_ID));

            _velocityRampType = new EnumComponent<VelocityRampType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, RAMP_TYPE));
            _isQuickStop = new EnumComponent<QuickStopType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, CONNECTOR_ID, IS_QUICK_STOP_ID));
            // This call must stay last because InitProperty stores the field values as they are.
            // Called earlier, it would register nulls for fields that are not yet assigned.
            InitData();
        }

        /// <summary>
        /// Registers each component under the nameof its public property, so renaming a property
        /// also renames its key. The order of the calls has no effect on the keys.
        /// </summary>
        private void InitData()
        {
            InitProperty(_poModeType, nameof(PoModeType));
            InitProperty(_virtualModeEanbled, nameof(VirtualModeEanbled));

            InitProperty(_axisType, nameof(AxisType));
            InitProperty(_negative, nameof(Negative));
            InitProperty(_positive, nameof(Positive));
            InitProperty(_isSoftwareLimitsActivated, nameof(IsSoftwareLimitsActivated));

            InitProperty(_moduloValue, nameof(ModuloValue));

            InitProperty(_errorDeceleration, nameof(ErrorDeceleration));

            InitProperty(_isQuickStop, nameof(IsQuickStop));
            InitProperty(_velocityRampType, nameof(VelocityRampType));

        }
        #endregion

        /// <summary>
        /// Mode Type
        /// </summary>
        public ModeType PoModeType
        {
            get { return _poModeType.Value; }
            set { _poModeType.Value = value; }
        }

        /// <summary>
        /// Mode Type Tooltip
        /// </summary>
        public string PoModeTypeTooltip
        {
            // The tooltip text is the component's Description, not a string kept by this class;
            // the other Tooltip properties follow the same pattern.
            get { return _poModeType.Description; }
        }

        /// <summary>
        /// Virtual Mode Eanbled
        /// </summary>
        public bool VirtualModeEanbled
        {
            get { return _virtualModeEanbled.Value; }
            set { _virtualModeEanbled.Value = value; }
        }

        /// <summary>
        /// Axis Type
        /// </summary>
        public AxisType AxisType
        {
            get { return _axisType.Value; }
            set { _axisType.Value = value; }
        }

        /// <summary>
        /// Constant label that is not read from the device.
        /// </summary>
        public string AxisName
        {
            get { return "Common"; }
        }

        /// <summary>
        /// Negative
        /// </summary>
        public double Negative
        {
            get { return _negative.Value; }
            set { _negative.Value = value; }
        }

        /// <summary>
        /// Negative Tooltip
        /// </summary>
        public string NegativeTooltip
        {
            get { return _negative.Description; }
        }

        /// <summary>
        /// Positive
        /// </summary>
        public double Positive
        {
            get { return _positive.Value; }
            set { _positive.Value = value; }
        }

        /// <summary>
        /// Positive Tooltip
        /// </summary>
        public string PositiveTooltip
        {
            get { return _positive.Description; }
        }

        /// <summary>
        /// Is Software Limits Activated
        /// </summary>
        public bool IsSoftwareLimitsActivated
        {
            get { return _isSoftwareLimitsActivated.Value; }
            set { _isSoftwareLimitsActivated.Value = value; }
        }

        /// <summary>
        /// Modulo Value
        /// </summary>
        public double ModuloValue
        {
            get { return _moduloValue.Value; }
            set { _moduloValue.Value = value; }
        }

        /// <summary>
        /// Modulo Value Tooltip
        /// </summary>
        public string ModuloValueTooltip
        {
            get { return _moduloValue.Description; }
        }

        /// <summary>
        /// Error Deceleration
        /// </summary>
        public double ErrorDeceleration
        {
            get { return _errorDeceleration.Value; }
            set { _errorDeceleration.Value = value; }
        }

        /// <summary>
        /// Error Deceleration Tootip
        /// </summary>
        public string ErrorDecelerationTooltip
        {
            get { return _errorDeceleration.Description; }
        }

        /// <summary>
        /// Velocity Ramp Type
        /// </summary>
        public VelocityRampType VelocityRampType
        {
            get { return _velocityRampType.Value; }
            set { _velocityRampType.Value = value; }
        }

        /// <summary>
        /// Velocity Ramp Type Tooltip
        /// </summary>
        public string VelocityRampTypeTooltip
        {
            get { return _velocityRampType.Description; }
        }

        public QuickStopType IsQuickStop
        {
            get { return _isQuickStop.Value; }
            set
            {
                // An unchanged value returns early, so reassigning the current stop type leaves
                // any ErrorDeceleration entered earlier untouched.
                if (_isQuickStop.Value.Equals(value))
                {
                    return;
                }
                // Changing the stop type overwrites ErrorDeceleration and discards the previous
                // value. For example, switching to LimitProfile sets it to Double.MaxValue, and
                // switching from LimitProfile to any other type sets it to 1000
                // (DEFAULT_DECELERATION_VALUE). The deceleration is written before the stop type
                // itself.
                _errorDeceleration.Value = value.Equals(QuickStopType.LimitProfile) ? Double.MaxValue : DEFAULT_DECELERATION_VALUE;
                _isQuickStop.Value = value;
            }
        }

        public string IsQuickStopTooltip
        {
            get { return _isQuickStop.Description; }
        }

        /// <summary>
        /// Constant false, independent of VirtualModeEanbled and of any device parameter.
        /// </summary>
        public bool IsVirtual
        {
            get { return false; }
        }

        /// <summary>
        /// Initialize the property.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="property"></param>
        /// <param name="propertyName"></param>
        private void InitProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            // An existing entry with the same name is replaced instead of being passed to
            // Dictionary.Add, which would throw on a duplicate key.
            if (_subComponents.ContainsKey(propertyName))
            {
                _subComponents[propertyName] = property;
            }
            else
            {
                _subComponents.Add(propertyName, property);
            }
        }
    }

}
