/*
 * Adds a Create method for a location to the repository creation factory and its wizard.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager.Factories
{
    [ReleasedInterface]
    public interface ITestRepositoryFileSystemFactory : ITestRepositoryCreationFactory, ITestRepositoryFactory
    {
        ITestRepository Create(string stLocation);
    }
}
