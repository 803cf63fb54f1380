/*
 * Target profile set that selects names containing both "COMBIVIS" and "studio", the same rule the
 * handler uses by default.
 */
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel
{
    public class AutoInstallConfigDataModelFullVersionProfileSet : IAutoInstallConfigDataModelTargetProfileSet
    {
        public bool ShouldTargetProfileBeSelected(string profileName)
        {
            return new AutoInstallConfigTargetProfileSelector().IsFullVersionProfile(profileName);
        }
    }
}
