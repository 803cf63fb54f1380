// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A store of test scripts and test reports.</summary>
    [ReleasedInterface]
    public interface ITestRepository
    {
        System.Version RepositoryVersion { get; }
        bool IsReadOnly { get; }
        ITestCategories RootCategories { get; }
        ITestScriptRepository TestScripts { get; }
    }
}
