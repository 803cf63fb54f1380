/*
 * Component set that asks the installation context to select its complete component set, throwing
 * ArgumentNullException for a null context.
 */
using PELTELOR.ElreVia.PackageManagement;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel
{
    public class AutoInstallConfigDataModelCompleteComponentSet : IAutoInstallConfigDataModelComponentSet
    {
        public void SetSelectedComponents(IPackageInstallationContext packageInstallationContext)
        {
            new AutoInstallConfigComponentSelector().SelectCompleteComponentSet(packageInstallationContext);
        }
    }
}
