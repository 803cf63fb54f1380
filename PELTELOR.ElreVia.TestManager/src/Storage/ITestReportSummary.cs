// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>Summary of a stored test report.</summary>
    [ReleasedInterface]
    public interface ITestReportSummary
    {
        string Name { get; }
        string FullName { get; }
        ITestCategory Category { get; set; }
        System.DateTime Date { get; }
        string Title { get; }
        string Tester { get; }
        string ScriptName { get; }
        System.Version ScriptVersion { get; }
        ITestReportStatistics Statistics { get; }
    }
}
