// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>Walks the elements of a test report; an element calls the Visit overload of its own kind.</summary>
    [ReleasedInterface]
    public interface ITestReportVisitor
    {
        void Visit(ITestReportTestCase step);
        void Visit(ITestReportCall call);
        void Visit(ITestReportChoose choose);
        void Visit(ITestReportGroup group);
        void Visit(ITestReportRepeat repeat);
        void Visit(ITestReportBranch branch);
        void Visit(ITestReportCycle cycle);
        void Visit(ITestReportAction action);
        /// <summary>Called for an element of a kind that has no Visit overload.</summary>
        void VisitElse(ITestReportAcceptor elem);
    }
}
