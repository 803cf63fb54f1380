// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>Counts and duration of a test run.</summary>
    [ReleasedInterface]
    public interface ITestReportStatistics
    {
        int TotalTestCases { get; }
        int SucceededTestCases { get; }
        int SkippedTestCases { get; }
        int FailedTestCases { get; }
        System.TimeSpan TotalExecutionTime { get; }
    }
}
