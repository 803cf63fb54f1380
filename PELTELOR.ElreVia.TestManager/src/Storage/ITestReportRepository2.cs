// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>Adds report storage members to ITestReportRepository.</summary>
    [ReleasedInterface]
    public interface ITestReportRepository2 : ITestReportRepository
    {
    }
}
