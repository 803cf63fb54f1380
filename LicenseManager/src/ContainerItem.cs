// Written for this build (not shipped): an entry of the licence manager's container list.
using PELTELOR.ElreVia.LicenseManagement;

namespace LicenseManager
{
    /// <summary>A licence container in the container list of the licence manager dialog.</summary>
    internal class ContainerItem
    {
        public ContainerItem(ILicenseContainer container)
        {
            Container = container;
        }

        public ILicenseContainer Container { get; }

        public override string ToString()
        {
            return Container.ToString();
        }
    }

    /// <summary>The entry the container list shows when no licence container was found.</summary>
    internal class NoDongleFoundItem
    {
        public override string ToString()
        {
            return Strings.NoDongleFound;
        }
    }
}
