// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>An element of a test report that a visitor walks.</summary>
    [ReleasedInterface]
    public interface ITestReportAcceptor
    {
        void Accept(ITestReportVisitor visitor);
    }
}
