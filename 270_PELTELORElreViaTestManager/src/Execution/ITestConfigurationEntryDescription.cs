using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Factories;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>
    /// This interface represents the description of a test configuration entry for a test runner / test setup / test teardown action.
    /// It is used with the <see cref="ITestConfigurationFactory"/> and <see cref="ITestExecutorBase"/> interfaces.
    /// </summary>
    [ReleasedInterface]
    public interface ITestConfigurationEntryDescription
    {
        /// <summary>The name as it is displayed in the UI.</summary>
        string Name { get; }
        /// <summary>The description of this entry.</summary>
        string Description { get; }
        /// <summary>True if this entry is optional and may not be specified.</summary>
        bool Optional { get; }
        /// <summary>The default value if this entry is optional.</summary>
        string DefaultValue { get; }
    }
}
