using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Execution;

namespace PELTELOR.ElreVia.TestManager.Factories
{
    /// <summary>This interface provides methods for the creation of test configuration settings that are part of the configuration portion of a test runner / test setup / test teardown.</summary>
    [ReleasedInterface]
    public interface ITestConfigurationFactory
    {
        /// <summary>
        /// Overloads without optional or defaultValue leave those choices to the implementation.
        /// </summary>
        ITestConfigurationEntryDescription CreateDescription(string name, string description, bool optional, string defaultValue);
        ITestConfigurationEntryDescription CreateDescription(string name, string description, string defaultValue);
        ITestConfigurationEntryDescription CreateDescription(string name, string description);
    }
}
