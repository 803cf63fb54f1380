// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A remote call of a test report: the remote script and the local one.</summary>
    [ReleasedInterface]
    public interface ITestReportRemoteCall : ITestReportSequenceElement
    {
        ITestReportCall RemoteScript { get; }
        /// <summary>Null when the remote call has no local script.</summary>
        ITestReportCall LocalScript { get; }
    }
}
