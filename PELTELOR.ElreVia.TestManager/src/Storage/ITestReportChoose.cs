// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A choose of a test report: the branch that ran and the ones ignored.</summary>
    [ReleasedInterface]
    public interface ITestReportChoose : ITestReportSequenceElement
    {
        System.Collections.Generic.IEnumerable<ITestReportBranch> IgnoredBranchesBefore { get; }
        /// <summary>The branch that ran; null when none did.</summary>
        ITestReportBranch ExecutedBranch { get; }
        System.Collections.Generic.IEnumerable<ITestReportBranch> IgnoredBranchesAfter { get; }
    }
}
