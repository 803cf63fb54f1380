// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A group of a test report: setup, sequence and teardown.</summary>
    [ReleasedInterface]
    public interface ITestReportGroup : ITestReportSequenceElement
    {
        System.Collections.Generic.IEnumerable<ITestReportTestCase> Setup { get; }
        System.Collections.Generic.IEnumerable<ITestReportSequenceElement> Sequence { get; }
        System.Collections.Generic.IEnumerable<ITestReportTestCase> Teardown { get; }
    }
}
