using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.TestManager.Storage;

namespace PELTELOR.ElreVia.TestManager.Editor
{
    /// <summary>
    /// All test cases, whose configurators straps this interface can be handled by the test manager GUI in order get user feedback for the test case configuration
    /// </summary>
    [ReleasedInterface()]
    public interface ITestCaseConfigurator
    {
        /// <summary>
        /// Name of the configurator
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Description of the configurator
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Creates the pages that are required for the configuration of the test case
        /// </summary>
        /// <param name="action">reference to the test action whose configurator is reused</param>
        ITestCaseConfiguratorPage[] CreateConfigPages(ITestAction action);
    }
}
