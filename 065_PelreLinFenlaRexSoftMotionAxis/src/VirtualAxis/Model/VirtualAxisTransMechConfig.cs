/*
 * Builds the transmission and scaling settings of a virtual axis by reusing the TransMechConfig
 * model and rebinding its inherited components to virtual-axis parameter ids on the axis
 * connector. The constructor runs the base constructor, replaces the sub-component dictionary,
 * creates six components and registers them by key. Values are read only when LoadConfiguration is
 * called.
 */
using System.Collections.Generic;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.VirtualAxis.Model
{
    public class VirtualAxisTransMechConfig : TransMechConfig, ITransMechConfig
    {
        private IDeviceObjectProvider _devObjProvider;

        public VirtualAxisTransMechConfig(IDeviceObjectProvider devObjProvider, string devObjIdentifier) : base(devObjProvider, devObjIdentifier)
        {
            _devObjProvider = devObjProvider;
            // A new dictionary drops whatever the base constructor registered, so only the six
            // entries added by InitData are present.
            _subComponents = new Dictionary<string, IConfigurableComponent>();
         
            // These inherited fields are reassigned with providers keyed by the ids from
            // AX3VirtualAxisType, which lie above Int32.MaxValue.
            _mechanismType = new EnumComponent<MechanismType>(
                   new ConnectorParameterProvider(devObjProvider,
                       devObjIdentifier,
                       Constants.AXIS_CONNECTOR_ID,
                       AX3VirtualAxisType.TRANS_MECH_PARAMETER_ID,
                       null));
            _ScalingIncs = new Int32Component(
                    new ConnectorParameterProvider(devObjProvider,
                        devObjIdentifier,
                        Constants.AXIS_CONNECTOR_ID,
                        AX3VirtualAxisType.SCALING_INCS_ID,
                        null));
            _motorTurns2 = new Int32Component(new ConnectorParameterProvider(devObjProvider,
                       devObjIdentifier,
                       Constants.AXIS_CONNECTOR_ID,
                       AX3VirtualAxisType.SCALING_MOTOR_TURNS2,
                       null));
            _gearOutput1 = new Int32Component(new ConnectorParameterProvider(devObjProvider,
                         devObjIdentifier,
                         Constants.AXIS_CONNECTOR_ID,
                         AX3VirtualAxisType.SCALING_GEAR_OUTPUT1,
                         null));
            _scalingUnits = new Int32Component(new ConnectorParameterProvider(devObjProvider,
                        devObjIdentifier,
                        Constants.AXIS_CONNECTOR_ID,
                        AX3VirtualAxisType.SCALING_UNITS_ID,
                        null));
            _invertDirection = new BoolComponent(new ConnectorParameterProvider(devObjProvider,
                         devObjIdentifier,
                         Constants.AXIS_CONNECTOR_ID,
                         AX3VirtualAxisType.SCALING_INVERT_DIRECTION,
                         null));
            // Unlike VirtualAxisGeneralConfig, this constructor does not load values, so callers
            // must call LoadConfiguration afterwards.
            InitData();
        }


        /// <summary>
        /// 加载配置文件
        /// </summary>
        public override void LoadConfiguration()
        {
            // This only reloads values; unlike the general config, there is no derived state to
            // recompute.
            this.LoadConfigData();
        }

        /// <summary>
        /// 初始化传动机构界面数据
        /// </summary>
        private void InitData()
        {
            LoadProperty(_mechanismType, AX3VirtualAxisType.PARAMETER_NAME_TRANS_MECH);
            LoadProperty(_ScalingIncs, AX3VirtualAxisType.PARAMETER_NAME_SCALING_INCS);
            // These two keys are the literals MotorTurns2 and GearOutput1, not the
            // PARAMETER_NAME_SCALING_MOTOR_TURNS2 and PARAMETER_NAME_SCALING_GEAR_OUTPUT1 strings,
            // so code that looks them up must use these literals.
            LoadProperty(_motorTurns2, "MotorTurns2");
            LoadProperty(_gearOutput1, "GearOutput1");
            LoadProperty(_scalingUnits, AX3VirtualAxisType.PARAMETER_NAME_SCALING_UNITS);
            LoadProperty(_invertDirection, AX3VirtualAxisType.PARAMETER_NAME_SCALING_INVERT_DIRECTION);
        }
    }
}
