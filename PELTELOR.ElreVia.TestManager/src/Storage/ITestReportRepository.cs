// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>The test reports of a repository.</summary>
    [ReleasedInterface]
    public interface ITestReportRepository : System.Collections.Generic.IEnumerable<ITestReport>
    {
    }
}
