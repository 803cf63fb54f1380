/*
 * Supplies the transmission mechanism configuration for an axis in MX300 velocity-loop mode. It
 * reuses the base TransMechConfig for device object access but fixes the scaling increments to the
 * constant text "1" in place of the base value.
 */
using PelreLin.FenlaRex.ControlLib.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis
{
    /// <summary>
    /// Mx300速度环模式专用机械参数(传动机构控制)类,取代底层SoftMotion机械参数类
    /// </summary>
    public class MX300VelTransMechConfig : TransMechConfig, ITransMechConfig
    {
        private const string DEFAULT_SCALING_INCS = "1";

        public MX300VelTransMechConfig(IDeviceObjectProvider2 devObjProvider, string devObjIdentifier) : base(devObjProvider, devObjIdentifier)
        {
        }
        public override string ScalingIncs => DEFAULT_SCALING_INCS;
    }
}
