// Written for this build: the missing half of 065's AxisGeneralSettingConfig: the name of the axis variable (the axis device's
// object name, as the host names an axis's instance), which the axis page's configuration function calls use.
using PelreLin.FenlaRex.Sdk.ConfigurableComponent;

namespace PelreLin.FenlaRex.SoftMotionAxis.EtherCATSoftMotionAxis.Model
{
    public partial class AxisGeneralSettingConfig
    {
        private IDeviceObjectProvider _axisDevObjProvider;
        private string _axisDevObjIdentifier;

        public string GetAxisVarName()
        {
            return _axisDevObjProvider?.GetDeviceObjectToRead(_axisDevObjIdentifier)?.MetaObject?.Name;
        }
    }
}
