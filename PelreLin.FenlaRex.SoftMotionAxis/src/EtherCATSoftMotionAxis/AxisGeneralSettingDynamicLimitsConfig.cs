// Written for this build: the general settings of an EtherCAT motion axis with its dynamic limits (not shipped): the axis
// settings of AxisGeneralSettingConfig, and the maximum velocity, acceleration, deceleration and jerk of the axis connector
// (the parameter ids of AX3EtherCATSoftMotionAxisType), for the dynamic-limits view model of 042.
using System.Globalization;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.Model
{
    public class AxisGeneralSettingDynamicLimitsConfig : AxisGeneralSettingConfig, IMotionParaDynamicLimitsConfig
    {
        private readonly DoubleComponent _velocity;
        private readonly DoubleComponent _acceleration;
        private readonly DoubleComponent _deceleration;
        private readonly DoubleComponent _jerk;

        public AxisGeneralSettingDynamicLimitsConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier = null)
            : base(devObjProvider, devObjIdentifier)
        {
            _velocity = Limit(devObjProvider, devObjIdentifier, AX3EtherCATSoftMotionAxisType.SOFTWARE_LIMITS_MAX_VELOCITY_ID, nameof(DynamicLimitsVelocity));
            _acceleration = Limit(devObjProvider, devObjIdentifier, AX3EtherCATSoftMotionAxisType.SOFTWARE_LIMITS_MAX_ACCELERATION_ID, nameof(DynamicLimitsAcceleration));
            _deceleration = Limit(devObjProvider, devObjIdentifier, AX3EtherCATSoftMotionAxisType.SOFTWARE_LIMITS_MAX_DECELERATION_ID, nameof(DynamicLimitsDeceleration));
            _jerk = Limit(devObjProvider, devObjIdentifier, AX3EtherCATSoftMotionAxisType.SOFTWARE_LIMITS_MAX_JERK_ID, nameof(DynamicLimitsJerk));
        }

        private DoubleComponent Limit(IDeviceObjectProvider devObjProvider, string devObjIdentifier, long parameterId, string name)
        {
            var component = new DoubleComponent(new ConnectorParameterProvider(devObjProvider, devObjIdentifier, Constants.AXIS_CONNECTOR_ID, parameterId));
            InitProperty(component, name);
            component.LoadConfigData();
            return component;
        }

        public double DynamicLimitsVelocity { get => _velocity.Value; set => _velocity.Value = value; }
        public string DynamicLimitsVelocityTooltip => Tooltip(_velocity);
        public double DynamicLimitsAcceleration { get => _acceleration.Value; set => _acceleration.Value = value; }
        public string DynamicLimitsAccelerationTooltip => Tooltip(_acceleration);
        public double DynamicLimitsDeceleration { get => _deceleration.Value; set => _deceleration.Value = value; }
        public string DynamicLimitsDecelerationTooltip => Tooltip(_deceleration);
        public double DynamicLimitsJerk { get => _jerk.Value; set => _jerk.Value = value; }
        public string DynamicLimitsJerkTooltip => Tooltip(_jerk);

        private static string Tooltip(DoubleComponent component) => component.Value.ToString(CultureInfo.CurrentCulture);
    }
}
