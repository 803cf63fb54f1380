/*
 * Component set that replaces the context's current selection with a fixed list of component ids.
 * The ids come from the XML custom component set entry.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.PackageManagement;
using ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel.Interfaces;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig.DataModel
{
    public class AutoInstallConfigDataModelCustomComponentSet : IAutoInstallConfigDataModelComponentSet
    {
        /// <summary>
        /// Stored as given and enumerated on each call; a null list leaves every component
        /// deselected.
        /// </summary>
        private readonly IEnumerable<int> _componentIds;

        public AutoInstallConfigDataModelCustomComponentSet(IEnumerable<int> componentIds)
        {
            _componentIds = componentIds;
        }

        public void SetSelectedComponents(IPackageInstallationContext packageInstallationContext)
        {
            new AutoInstallConfigComponentSelector()
                .SelectCustomComponentSet(packageInstallationContext, _componentIds);
        }
    }
}
