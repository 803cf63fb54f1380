using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Execution
{
    /// <summary>This is the interface returned when an <see cref="ITestExecution">ITestRunner</see> has send a Run command.</summary>
    [ReleasedInterface]
    public interface ITestExecutionResult
    {
        /// <summary>The result of the test action.</summary>
        ITestReport Report { get; }

        /// <summary>Stores the result of the test action in the repository.</summary>
        void StoreInRepository();

        /// <summary>Stores the report as a file to disk.</summary>
        /// <param name="stPath">Path to the report file.</param>
        void StoreAsFile(string stPath);
    }
}
