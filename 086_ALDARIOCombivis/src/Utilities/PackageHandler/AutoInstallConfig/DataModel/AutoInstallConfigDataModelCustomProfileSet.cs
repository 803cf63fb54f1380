/*
 * Target profile set that selects only the profile names listed in the configuration. A null list
 * makes every check throw ArgumentNullException.
 */
using System.Collections.Generic;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel
{
    public class AutoInstallConfigDataModelCustomProfileSet : IAutoInstallConfigDataModelTargetProfileSet
    {
        private readonly IList<string> _customProfileNames;

        public AutoInstallConfigDataModelCustomProfileSet(IList<string> customProfileNames)
        {
            _customProfileNames = customProfileNames;
        }

        public bool ShouldTargetProfileBeSelected(string profileName)
        {
            return new AutoInstallConfigTargetProfileSelector().IsCustomProfile(profileName, _customProfileNames);
        }
    }
}
