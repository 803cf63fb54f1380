/*
 * Upgrades the repository at a location and reports through a conversion callback, or opens an
 * upgrade wizard for that location.
 */
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Factories
{
    [ReleasedInterface]
    public interface ITestRepositoryUpgradeFactory : ITestRepositoryFactory
    {
        ITestRepository Upgrade(string stLocation, RepositoryConversionCallback callback);
        ITestRepository OpenUpgradeWizard(string stLocation);
    }
}
