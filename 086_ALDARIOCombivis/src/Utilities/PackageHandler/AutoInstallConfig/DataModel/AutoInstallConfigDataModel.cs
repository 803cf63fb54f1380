/*
 * Immutable holder for a parsed auto-install configuration, built by
 * AutoInstallConfigDataModelFactory. Either set may be null, in which case
 * AutoInstallConfigHandler uses its defaults.
 */
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel
{
    public class AutoInstallConfigDataModel : IAutoInstallConfigDataModel
    {
        public AutoInstallConfigDataModel(IAutoInstallConfigDataModelTargetProfileSet targetProfileSet, IAutoInstallConfigDataModelComponentSet componentSet, bool hideInUi)
        {
            TargetProfileSet = targetProfileSet;
            ComponentSet = componentSet;
            HideInUi = hideInUi;
        }

        /// <summary>
        /// Null when the configuration names no profile set or only an empty custom entry.
        /// </summary>
        public IAutoInstallConfigDataModelTargetProfileSet TargetProfileSet { get; }

        public IAutoInstallConfigDataModelComponentSet ComponentSet { get; }

        public bool HideInUi { get; }
    }
}
