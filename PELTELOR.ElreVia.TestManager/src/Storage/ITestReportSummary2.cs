// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A report summary with the files the report references.</summary>
    [ReleasedInterface]
    public interface ITestReportSummary2 : ITestReportSummary
    {
        IFileReferences FileReferences { get; }
    }
}
