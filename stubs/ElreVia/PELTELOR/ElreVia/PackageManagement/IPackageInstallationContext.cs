// Stand-in of the host (IDE core) type IPackageInstallationContext: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.PackageManagement
{
    /// <summary>The installation of one package: which of its components and for which profiles. Implemented by the host (stand-in: the package engine).</summary>
    public interface IPackageInstallationContext
    {
        /// <summary>Selects all components.</summary>
        void SelectComplete();

        /// <summary>Selects the components of a typical installation.</summary>
        void SelectTypical();

        IEnumerable<int> GetSelectedComponents();

        void SelectComponent(int componentId, bool bSelected);

        /// <summary>The profiles the package can be installed for.</summary>
        IEnumerable<string> CalculatePossibleTargetProfiles();

        void SelectTargetProfile(string stProfileName, bool bSelected);
    }
}
