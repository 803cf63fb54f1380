/*
 * Exposes an axis's general settings as typed properties, each backed by a component bound to one
 * parameter of the axis connector. The constructor creates every component with its own connector
 * parameter provider and registers each one in _subComponents under its property name. It then
 * loads the stored values and derives the quick-stop state. Most properties simply forward to a
 * component's Value, and the tooltip properties return its Description. Quick stop is not a
 * parameter of its own: it is encoded in the error deceleration value, where double.MaxValue means
 * off.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.Model
{
    public partial class AxisGeneralSettingConfig : BoolComponent, IAxisGeneralConfig
    {
        #region Field
        private readonly BoolComponent _virtualModeEanbled;
        private readonly EnumComponent<AxisType> _axisType;
        private readonly DoubleComponent _negative;
        private readonly DoubleComponent _positive;
        private readonly BoolComponent _isSoftwareLimitsActivated;
        private readonly DoubleComponent _moduloValue;
        protected DoubleComponent _errorDeceleration;
        private readonly EnumComponent<VelocityRampType> _velocityRampType;
        /// <summary>
        /// This is a plain field with no component behind it, so it is never registered or loaded
        /// directly; LoadConfiguration and the IsQuickStop setter keep it in step with
        /// _errorDeceleration.
        /// </summary>
        private QuickStopType _isQuickStop;
        private readonly EnumComponent<PositionLagType> _positionLagType;
        private readonly DoubleComponent _maxPositionLag;
        #endregion
        #region Ctor

        /// <summary>
        /// The constructor passes null to the base component. The device object identifier is
        /// optional and is handed unchanged to every parameter provider.
        /// </summary>
        public AxisGeneralSettingConfig(IDeviceObjectProvider devObjProvider, String devObjIdentifier = null):base(null)
        {
            // The dictionary must exist before InitData runs, because InitProperty reads from it
            // and adds to it.
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            _axisDevObjProvider = devObjProvider; _axisDevObjIdentifier = devObjIdentifier;

            // All the providers share the same device provider, identifier and axis connector id;
            // they differ only in the parameter id.
            _virtualModeEanbled = new BoolComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, AX3EtherCATSoftMotionAxisType.VIRTUAL_ENABLED_ID));
            _axisType = new EnumComponent<AxisType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, AX3EtherCATSoftMotionAxisType.MOVEMENT_TYPE_ID));
            _isSoftwareLimitsActivated = new BoolComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, AX3EtherCATSoftMotionAxisType.IS_SOFTWARE_LIMIT_ACTIVATER_ID));
            _negative = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, AX3EtherCATSoftMotionAxisType.LIMIT_NEGATIVE_ID));
            _positive = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, AX3EtherCATSoftMotionAxisType.LIMIT_POSITIVE_ID));
            _moduloValue = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, AX3EtherCATSoftMotionAxisType.POSITION_PERIOD_ID));
            // Error deceleration is bound to SOFTWARE_LIMITS_MAX_DECELERATION_ID (1133), and the
            // quick-stop state is derived from whatever value this parameter holds.
            _errorDeceleration = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, AX3EtherCATSoftMotionAxisType.SOFTWARE_LIMITS_MAX_DECELERATION_ID));
            _velocityRampType = new EnumComponent<VelocityRampType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, AX3EtherCATSoftMotionAxisType.RAMP_TYPE));
            _positionLagType = new EnumComponent<PositionLagType>(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, AX3EtherCATSoftMotionAxisType.POSITION_LAG_REACTION));
            _maxPositionLag = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, AX3EtherCATSoftMotionAxisType.MAX_POSITION_LAG));

            // The components are registered under their property names before the configuration
            // data is loaded and the quick-stop state is computed.
            this.InitData();
            this.LoadConfiguration();

        }

        /// <summary>
        /// This can be called again to reload. Each call recomputes _isQuickStop from the freshly
        /// loaded deceleration.
        /// </summary>
        public void LoadConfiguration()
        {
            this.LoadConfigData();
            // Only an exact match with the sentinel counts as OFF. For example, a loaded value of
            // 5000 gives ON, and double.MaxValue gives OFF.
            _isQuickStop = _errorDeceleration.Value.Equals(double.MaxValue) ? QuickStopType.OFF : QuickStopType.ON;
        }

        /// <summary>
        /// nameof keeps each dictionary key identical to the public property that exposes the
        /// component.
        /// </summary>
        private void InitData()
        {
            this.InitProperty(_virtualModeEanbled, nameof(VirtualModeEanbled));
            this.InitProperty(_axisType, nameof(AxisType));
            this.InitProperty(_negative, nameof(Negative));
            this.InitProperty(_positive, nameof(Positive));
            this.InitProperty(_isSoftwareLimitsActivated, nameof(IsSoftwareLimitsActivated));
            this.InitProperty(_moduloValue, nameof(ModuloValue));
            this.InitProperty(_errorDeceleration, nameof(ErrorDeceleration));
            this.InitProperty(_velocityRampType, nameof(VelocityRampType));
            this.InitProperty(_positionLagType, nameof(PositionLagType));
            this.InitProperty(_maxPositionLag, nameof(MaxPositionLag));
        }

        #endregion

        #region IAxisGeneralConfig

        /// <summary>
        /// Setters write straight to the component, with no range or consistency checks here; for
        /// example, nothing compares Negative against Positive.
        /// </summary>
        public bool VirtualModeEanbled
        {
            get
            {
                return _virtualModeEanbled.Value;
            }
            set
            {
                _virtualModeEanbled.Value = value;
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

        public double Negative
        {
            get
            {
                return _negative.Value;
            }
            set
            {
                _negative.Value = value;
            }
        }
        /// <summary>
        /// Tooltips come from the parameter's Description rather than from fixed text.
        /// </summary>
        public string NegativeTooltip
        {
            get { return _negative.Description; }
        }

        public double Positive
        {
            get
            {
                return _positive.Value;
            }
            set
            {
                _positive.Value = value;
            }
        }
        public string PositiveTooltip
        {
            get { return _positive.Description; }
        }

        public bool IsSoftwareLimitsActivated
        {
            get
            {
                return _isSoftwareLimitsActivated.Value;
            }
            set
            {
                _isSoftwareLimitsActivated.Value = value;
            }
        }

        public double ModuloValue
        {
            get
            {
                return _moduloValue.Value;
            }
            set
            {
                _moduloValue.Value = value;
            }
        }
        public string ModuloValueTooltip
        {
            get { return _moduloValue.Description; }
        }

        public double ErrorDeceleration
        {
            get
            {
                return _errorDeceleration.Value;
            }
            set
            {
                // Writing ErrorDeceleration directly does not update _isQuickStop, so IsQuickStop
                // reflects the new value only after LoadConfiguration runs again.
                _errorDeceleration.Value = value;
            }
        }
        public string ErrorDecelerationTooltip
        {
            get { return _errorDeceleration.Description; }
        }

        public VelocityRampType VelocityRampType
        {
            get
            {
                return _velocityRampType.Value;
            }
            set
            {
                _velocityRampType.Value = value;
            }
        }
        public string VelocityRampTypeTooltip
        {
            get { return _velocityRampType.Description; }
        }

        public QuickStopType IsQuickStop
        {
            get
            {
                return _isQuickStop;
            }
            set
            {
                // The early return stops a repeated ON from overwriting a custom deceleration with
                // the default.
                if (_isQuickStop.Equals(value))
                {
                    return;
                }

                // OFF stores the double.MaxValue sentinel that LoadConfiguration reads back as
                // OFF. ON stores Constants.DEFAULT_QUICK_STOP_DECELERATION, which replaces any
                // earlier deceleration value.
                if (value.Equals(QuickStopType.OFF))
                {
                    _errorDeceleration.Value = double.MaxValue;
                }
                else
                {
                    _errorDeceleration.Value = Constants.DEFAULT_QUICK_STOP_DECELERATION;
                }
                _isQuickStop = value;
            }
        }

        #region IPositionLagConfig

        public PositionLagType PositionLagType
        {
            get
            {
                return _positionLagType.Value;
            }
            set
            {
                _positionLagType.Value = value;
            }
        }

        public double MaxPositionLag
        {
            get
            {
                return _maxPositionLag.Value;
            }
            set
            {
                _maxPositionLag.Value = value;
            }
        }

        public string MaxPositionLagTooltip { get { return _maxPositionLag.Description; } }

        #endregion

        /// <summary>
        /// This returns false regardless of VirtualModeEanbled.
        /// </summary>
        public bool IsVirtual
        {
            get
            {
                return false;
            }
        }

        #endregion
        #region Method
        /// <summary>
        /// Registering a name a second time replaces the earlier component, so the last
        /// registration wins; the struct constraint admits only value-typed components.
        /// </summary>
        protected void InitProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            if (_subComponents.ContainsKey(propertyName))
            {
                _subComponents[propertyName] = property;
                return;
            }
            _subComponents.Add(propertyName, property);
        }
        #endregion
    }
}
