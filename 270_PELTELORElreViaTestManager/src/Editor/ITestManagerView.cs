using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.TestManager.Editor
{
    /// <summary>
    /// Represents a view about the test manager
    /// </summary>
    [ReleasedInterface()]
    public interface ITestManagerView : IView
    {
        /// <summary>
        /// returns the currently active page
        /// </summary>
        ITestCaseConfiguratorPage ActiveTestCaseConfiguratorPage { get; }
    }
}
