// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A test script that can be pinned to its version.</summary>
    [ReleasedInterface]
    public interface ITestScript3 : ITestScript2
    {
        bool Pinned { get; set; }
    }
}
