// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A test report of one test run.</summary>
    [ReleasedInterface]
    public interface ITestReport
    {
        ITestReportSummary Summary { get; }
        /// <summary>The root of the report's element tree.</summary>
        ITestReportAcceptor Details { get; }
    }
}
