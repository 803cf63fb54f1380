/*
 * Homing settings built on HomingSettingConfig; the constructor passes the connector context to
 * the base and adds nothing.
 */
using PelreLin.FenlaRex.SoftMotionAxis.Model;
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;
namespace PelreLin.FenlaRex.SoftMotionAxis.SoftMotionLightAxis.Model
{
    public class SMLHomingSettingConfig : HomingSettingConfig
    {
        public SMLHomingSettingConfig(IConnectorContext connectorContext) : base(connectorContext)
        { }
    }
}
