// Written for this build: the homing settings of an axis in this part's own units (speeds and acceleration may be unset),
// which the homing views, view models and configurations of 065 name; its members are those of IHomingSettingBaseConfig.
namespace PelreLin.FenlaRex.SoftMotionAxis
{
    public interface IHomingSettingConfig : IHomingSettingBaseConfig<HomingMode>
    {
    }
}
