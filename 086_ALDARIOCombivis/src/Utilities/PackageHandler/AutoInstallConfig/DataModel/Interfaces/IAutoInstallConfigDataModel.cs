using ALDARIO.Combivis.Utilities.PackageHandler;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel;
using PELTELOR.ElreVia.PackageManagement;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces
{
    /// <summary>
    /// Interface of the AutoInstallConfigDataModel
    /// </summary>
    /// <remarks>
    /// used for UI-Test wheat model-logic and view are connected
    /// </remarks>
    public interface IAutoInstallConfigDataModel
    {
        /// <summary>
        /// All target profiles which should implicitly be selected
        /// </summary>
        IAutoInstallConfigDataModelTargetProfileSet TargetProfileSet { get; }

        /// <summary>
        /// Defines which packages should be selected
        /// </summary>
        IAutoInstallConfigDataModelComponentSet ComponentSet { get; }

        /// <summary>
        /// True if this device shall never be selected in the UI
        /// </summary>
        bool HideInUi { get; }
    }

    /// <summary>
    /// Inderface of the Component Set data element of AutoInstallConfigDataModel
    /// </summary>
    public interface IAutoInstallConfigDataModelComponentSet
    {
        /// <summary>
        /// Sets the components that are supposed to be selected in the UI.
        /// </summary>
        /// <param name="packageInstallationContext">Package context of AutoInstall which contains the packages for this device.</param>
        void SetSelectedComponents(IPackageInstallationContext packageInstallationContext);
    }

    /// <summary>
    /// Inderface of the Target Profile Set data element of AutoInstallConfigDataModel
    /// </summary>
    public interface IAutoInstallConfigDataModelTargetProfileSet
    {
        /// <summary>
        /// Checks if a given profile shall be selected in the UI based on the AutoInstall Configuration
        /// </summary>
        /// <param name="profileName">Name of the profile that shall be checked.</param>
        /// <returns>True, if the profile is supposed to be selected; False otherwise.</returns>
        bool ShouldTargetProfileBeSelected(string profileName);
    }
}
