/*
 * Target profile set that selects names containing "COMBIVIS" but not "studio", as tested by
 * IsBaseVersionProfile.
 */
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel
{
    public class AutoInstallConfigDataModelBaseVersionProfileSet : IAutoInstallConfigDataModelTargetProfileSet
    {
        public bool ShouldTargetProfileBeSelected(string profileName)
        {
            return new AutoInstallConfigTargetProfileSelector().IsBaseVersionProfile(profileName);
        }
    }
}
