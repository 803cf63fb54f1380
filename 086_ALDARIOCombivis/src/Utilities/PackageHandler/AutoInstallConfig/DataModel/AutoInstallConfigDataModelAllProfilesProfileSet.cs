/*
 * Target profile set that selects every offered profile name; a null name still throws
 * ArgumentNullException from IsAnyProfile.
 */
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel
{
    public class AutoInstallConfigDataModelAllProfilesProfileSet : IAutoInstallConfigDataModelTargetProfileSet
    {
        public bool ShouldTargetProfileBeSelected(string profileName)
        {
            return new AutoInstallConfigTargetProfileSelector().IsAnyProfile(profileName);
        }
    }
}
