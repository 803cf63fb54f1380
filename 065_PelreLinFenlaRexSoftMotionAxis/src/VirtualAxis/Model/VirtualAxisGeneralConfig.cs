/*
 * Builds the editable general settings of a virtual axis. Each setting is a typed component bound
 * to one parameter of the axis connector, registered under a property name in _subComponents and
 * exposed as a get/set property. The constructor binds all eight components, registers them
 * through InitData and then loads their values with LoadConfiguration. IsQuickStop has no
 * parameter of its own: it is derived from, and written through, the error deceleration value,
 * with 1.797e+308 as the quick-stop marker.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Commands;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.Sdk.UI.Core;

namespace PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis.Model
{
    public class VirtualAxisGeneralConfig : BoolComponent, IVirtualAxisGeneralConfig
    {
        private readonly BoolComponent _virtualModeEanbled;
        private readonly EnumComponent<AxisType> _axisType;
        private readonly DoubleComponent _negative;
        private readonly DoubleComponent _positive;
        private readonly BoolComponent _isSoftwareLimitsActivated;
        private readonly DoubleComponent _moduloValue;
        private readonly DoubleComponent _errorDeceleration;
        private readonly EnumComponent<VelocityRampType> _velocityRampType;
        /// <summary>
        /// The quick-stop state is a cached value that no component backs, which is why it is
        /// absent from InitData.
        /// </summary>
        private QuickStopType _isQuickStop;

        /// <summary>
        /// Every component reads and writes through a ConnectorParameterProvider on
        /// Constants.AXIS_CONNECTOR_ID, keyed by an id from AX3VirtualAxisType. The instance itself
        /// is built with a null provider.
        /// </summary>
        public VirtualAxisGeneralConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier) : base(null)
        {
            // InitData fills this dictionary, so the dictionary must be assigned before that call.
            // LoadConfiguration comes after both so that the quick-stop state is taken from the
            // loaded values.
            _subComponents = new Dictionary<string, IConfigurableComponent>();
            _virtualModeEanbled = new BoolComponent(
                    new ConnectorParameterProvider(devObjProvider,
                        devObjIdentifier,
                        Constants.AXIS_CONNECTOR_ID,
                        AX3VirtualAxisType.VIRTUAL_ENABLED_ID,
                        null));
            _axisType = new EnumComponent<AxisType>(
                new ConnectorParameterProvider(devObjProvider,
                    devObjIdentifier,
                    Constants.AXIS_CONNECTOR_ID,
                    AX3VirtualAxisType.MOVEMENT_TYPE_ID,
                    null));
            _isSoftwareLimitsActivated = new BoolComponent(
                new ConnectorParameterProvider(devObjProvider,
                    devObjIdentifier,
                    Constants.AXIS_CONNECTOR_ID,
                    AX3VirtualAxisType.IS_SOFTWARE_LIMIT_ACTIVATER_ID,
                    null));
            _negative = new DoubleComponent(
                new ConnectorParameterProvider(devObjProvider,
                    devObjIdentifier,
                    Constants.AXIS_CONNECTOR_ID,
                    AX3VirtualAxisType.LIMIT_NEGATIVE_ID,
                    null));
            _positive = new DoubleComponent(
                new ConnectorParameterProvider(devObjProvider,
                    devObjIdentifier,
                    Constants.AXIS_CONNECTOR_ID,
                    AX3VirtualAxisType.LIMIT_POSITIVE_ID,
                    null));
            _moduloValue = new DoubleComponent(
                new ConnectorParameterProvider(devObjProvider,
                    devObjIdentifier,
                    Constants.AXIS_CONNECTOR_ID,
                    AX3VirtualAxisType.POSITION_PERIOD_ID,
                    null));
            // ErrorDeceleration is bound to MAX_DECELERATION_ID, so the quick-stop marker written
            // by IsQuickStop lands in that parameter.
            _errorDeceleration = new DoubleComponent(
                new ConnectorParameterProvider(devObjProvider,
                    devObjIdentifier,
                    Constants.AXIS_CONNECTOR_ID,
                    AX3VirtualAxisType.MAX_DECELERATION_ID,
                    null));
            _velocityRampType = new EnumComponent<VelocityRampType>(
                new ConnectorParameterProvider(devObjProvider,
                    devObjIdentifier,
                    Constants.AXIS_CONNECTOR_ID,
                    AX3VirtualAxisType.RAMP_TYPE,
                    null));

            InitData();
            LoadConfiguration();
        }

        /// <summary>
        /// Reloads all values and recomputes the quick-stop state. Call it again after setting
        /// ErrorDeceleration directly, because that setter does not touch _isQuickStop.
        /// </summary>
        public void LoadConfiguration()
        {
            this.LoadConfigData();
            // This is an exact equality with the marker: 1.797e+308 gives ON, while any other
            // value, such as 1000 or even 1.79e+308, gives OFF.
            if(_errorDeceleration.Value.Equals(1.797e+308))
                _isQuickStop = QuickStopType.ON;
            else
                _isQuickStop = QuickStopType.OFF;

        }
        /// <summary>
        /// The names given here are the keys under which each component sits in _subComponents.
        /// </summary>
        private void InitData()
        {
            InitProperty(_virtualModeEanbled, "VirtualModeEanbled");
            InitProperty(_axisType, "AxisType");
            InitProperty(_negative, "Negative");
            InitProperty(_positive, "Positive");
            InitProperty(_isSoftwareLimitsActivated, "IsSoftwareLimitsActivated");
            InitProperty(_moduloValue, "ModuloValue");
            InitProperty(_errorDeceleration, "ErrorDeceleration");
            InitProperty(_velocityRampType, "VelocityRampType");
        }

        /// <summary>
        /// 虚轴运行开关
        /// </summary>
        public bool VirtualModeEanbled
        {
            get { return _virtualModeEanbled.Value; }
            set { _virtualModeEanbled.Value = value; }
        }
        /// <summary>
        /// 轴类型
        /// </summary>
        public AxisType AxisType
        {
            get { return _axisType.Value; }
            set { _axisType.Value = value; }
        }
        /// <summary>
        /// 负限位值
        /// </summary>
        public double Negative
        {
            get { return _negative.Value; }
            set { _negative.Value = value; }
        }
        /// <summary>
        /// 负限位描述
        /// </summary>
        public string NegativeTooltip
        {
            // The tooltip properties return the Description of the bound component rather than a
            // value.
            get { return _negative.Description; }
        }
        /// <summary>
        /// 正限位值
        /// </summary>
        public double Positive
        {
            get { return _positive.Value; }
            set { _positive.Value = value; }
        }
        /// <summary>
        /// 正限位描述
        /// </summary>
        public string PositiveTooltip
        {
            get { return _positive.Description; }
        }
        /// <summary>
        /// 开启软件限位值
        /// </summary>
        public bool IsSoftwareLimitsActivated
        {
            get { return _isSoftwareLimitsActivated.Value; }
            set { _isSoftwareLimitsActivated.Value = value; }
        }
        /// <summary>
        /// 位置单元模值
        /// </summary>
        public double ModuloValue
        {
            get { return _moduloValue.Value; }
            set { _moduloValue.Value = value; }
        }
        /// <summary>
        /// 位置单元模值描述
        /// </summary>
        public string ModuloValueTooltip
        {
            get { return _moduloValue.Description; }
        }
        /// <summary>
        /// 错误减速值
        /// </summary>
        public double ErrorDeceleration
        {
            get { return _errorDeceleration.Value; }
            set { _errorDeceleration.Value = value; }
        }
        /// <summary>
        /// 错误减速值描述
        /// </summary>
        public string ErrorDecelerationTooltip
        {
            get { return _errorDeceleration.Description; }
        }
        /// <summary>
        /// 速度斜坡类型
        /// </summary>
        public VelocityRampType VelocityRampType
        {
            get { return _velocityRampType.Value; }
            set { _velocityRampType.Value = value; }
        }
        /// <summary>
        /// 速度斜坡类型描述
        /// </summary>
        public string VelocityRampTypeTooltip
        {
            get
            {
                return _velocityRampType.Description;
            }
        }
        public QuickStopType IsQuickStop
        {
            get
            {
                return _isQuickStop;
            }
            set
            {
                // Setting the current state again returns early without writing. A switch writes a
                // fixed value: ON stores the marker 1.797e+308 and OFF stores 1000, so a custom
                // deceleration is not restored. For example, 500 becomes the marker when turned
                // ON, and then 1000, not 500, when turned OFF again.
                if (_isQuickStop.Equals(value))
                    return;
                else if (value.Equals(QuickStopType.ON))
                    _errorDeceleration.Value = 1.797e+308;
                else
                    _errorDeceleration.Value = 1000d;
                // The cached state changes only after the parameter write, which keeps it
                // consistent with what LoadConfiguration would derive.
                _isQuickStop = value;

            }
        }
        /// <summary>
        /// 虚拟轴类型
        /// </summary>
        public bool IsVirtual { get { return true; } }
        //
        // 摘要:
        //     Copy interface property into the group of sub components.
        //
        // 参数:
        //   property:
        //     Interface property.
        //
        //   propertyName:
        //     Name of interface property.
        //
        // 类型参数:
        //   T:
        //     Value type of interface property.
        private void InitProperty<T>(IConfigurableComponent<T> property, string propertyName) where T : struct
        {
            // Registering a name twice replaces the earlier component instead of throwing, so the
            // last call for a name wins.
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
