using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Editor
{
    /// <summary>
    /// Represents a configurator page to get the configuration of a test case
    /// </summary>
    [ReleasedInterface()]
    public interface ITestCaseConfiguratorPage2 : ITestCaseConfiguratorPage
    {
        /// <summary>
        /// Is called when the gui wants to close the configurator.
        /// After that saving and updating the caller options the caller will be executed by ICR188Shell.
        /// </summary>
        void Save();

        /// <summary>
        /// Checks if the configurator page is savable.
        /// </summary>
        bool CanSave { get; }
    }
}
