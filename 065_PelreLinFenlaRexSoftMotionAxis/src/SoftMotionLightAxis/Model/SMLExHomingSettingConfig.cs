/*
 * Homing settings built on ExHomingSettingConfig; the constructor passes the connector context to
 * the base and adds nothing.
 */
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model
{
    public class SMLExHomingSettingConfig : ExHomingSettingConfig
    {
        public SMLExHomingSettingConfig(IConnectorContext connectorContext) : base(connectorContext)
        { }
    }
}
