/*
 * Applies a parsed auto-install configuration to a package installation context. Missing parts
 * fall back to defaults: with no config or no component set, the complete set is selected, and
 * with no profile set, full-version profiles are chosen. The config itself may be null.
 */
using System;
using PELTELOR.ElreVia.PackageManagement;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig
{
    public class AutoInstallConfigHandler
    {
        private readonly IAutoInstallConfigDataModel _autoInstallConfig;

        public AutoInstallConfigHandler(IAutoInstallConfigDataModel autoInstallConfig)
        {
            _autoInstallConfig = autoInstallConfig;
        }

        /// <summary>
        /// False when no configuration was given.
        /// </summary>
        public bool HideInUi
        {
            get { return _autoInstallConfig != null && _autoInstallConfig.HideInUi; }
        }

        /// <summary>
        /// The two null checks give the same fallback, so a config that only defines target
        /// profiles still installs the complete component set.
        /// </summary>
        public void SetSelectedComponents(IPackageInstallationContext packageInstallationContext)
        {
            if (packageInstallationContext == null) throw new ArgumentNullException("packageInstallationContext");

            var componentsSelector = new AutoInstallConfigComponentSelector();
            if (_autoInstallConfig == null)
            {
                componentsSelector.SelectCompleteComponentSet(packageInstallationContext);
                return;
            }

            if (_autoInstallConfig.ComponentSet == null)
            {
                componentsSelector.SelectCompleteComponentSet(packageInstallationContext);
                return;
            }

            _autoInstallConfig.ComponentSet.SetSelectedComponents(packageInstallationContext);
        }

        public void SetTargetProfiles(IPackageInstallationContext packageInstallationContext)
        {
            if (packageInstallationContext == null) throw new ArgumentNullException("packageInstallationContext");

            var targetProfileSelector = new AutoInstallConfigTargetProfileSelector();

            // Every possible profile is explicitly selected or deselected, so earlier selections
            // do not survive.
            foreach (var possibleTargetProfile in packageInstallationContext.CalculatePossibleTargetProfiles())
            {
                // If the config or its profile set is null, the null-conditional chain yields
                // null, and ?? falls back to IsFullVersionProfile. For example, a name containing
                // both "COMBIVIS" and "studio" is then selected.
                var shouldBeSelected = _autoInstallConfig?.TargetProfileSet?.ShouldTargetProfileBeSelected(possibleTargetProfile) ?? targetProfileSelector.IsFullVersionProfile(possibleTargetProfile);
                packageInstallationContext.SelectTargetProfile(possibleTargetProfile, shouldBeSelected);
            }
        }
    }
}
