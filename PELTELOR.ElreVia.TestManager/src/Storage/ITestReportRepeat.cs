// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A repeat of a test report with its cycles.</summary>
    [ReleasedInterface]
    public interface ITestReportRepeat : ITestReportSequenceElement
    {
        System.Collections.Generic.IEnumerable<ITestReportCycle> Cycles { get; }
    }
}
