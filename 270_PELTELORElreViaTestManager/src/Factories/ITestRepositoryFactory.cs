/*
 * Describes factories that open a test repository from a location string after checking or probing
 * it, where the probe returns an exception through an out parameter. The derived creation factory
 * adds a wizard that returns a repository.
 */
using System;

using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Factories
{
    [ReleasedInterface]
    public interface ITestRepositoryCreationFactory : ITestRepositoryFactory
    {
        ITestRepository OpenWizard();
    }

    [ReleasedInterface]
    public interface ITestRepositoryFactory
    {
        string Name { get; }
        string Description { get; }
        bool CheckLocation(string stLocation);
        bool ProbeLocation(string stLocation, out Exception exception);
        ITestRepository Open(string stLocation);
    }
}
