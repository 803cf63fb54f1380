/*
 * Imports a repository from a source location into a destination location and reports through a
 * conversion callback, or opens an import wizard for the source.
 */
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Factories
{
    [ReleasedInterface]
    public interface ITestRepositoryImportFactory : ITestRepositoryFactory
    {
        ITestRepository Import(string stOriginalLocation, string stDestinationLocation, RepositoryConversionCallback callback);
        ITestRepository OpenImportWizard(string stOriginalLocation);
    }
}
