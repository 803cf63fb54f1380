/*
 * Applies one of three component selections to a package installation context: complete, typical
 * or custom. Complete and typical are passed straight to the context. Custom first deselects every
 * selected component and then selects only the given ids. Each method throws ArgumentNullException
 * for a null context.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.PackageManagement;

namespace ALDARIO.Combivis.Utilities.PackageHandler.AutoInstallConfig
{
    public class AutoInstallConfigComponentSelector
    {
        public void SelectCompleteComponentSet(IPackageInstallationContext packageInstallationContext)
        {
            if (packageInstallationContext == null) throw new ArgumentNullException("packageInstallationContext");

            packageInstallationContext.SelectComplete();
        }

        public void SelectTypicalComponentSet(IPackageInstallationContext packageInstallationContext)
        {
            if (packageInstallationContext == null) throw new ArgumentNullException("packageInstallationContext");

            packageInstallationContext.SelectTypical();
        }

        public void SelectCustomComponentSet(IPackageInstallationContext packageInstallationContext, IEnumerable<int> componentIds)
        {
            if (packageInstallationContext == null) throw new ArgumentNullException("packageInstallationContext");

            // Clearing first makes the result exactly the listed ids rather than the listed ids
            // plus whatever was already selected.
            foreach (var componentId in packageInstallationContext.GetSelectedComponents())
            {
                packageInstallationContext.SelectComponent(componentId, false);
            }

            // A null id list leaves no component selected; repeated ids simply select the same
            // component again.
            if (componentIds != null)
            {
                foreach (var componentId in componentIds)
                {
                    packageInstallationContext.SelectComponent(componentId, true);
                }
            }
        }
    }
}
