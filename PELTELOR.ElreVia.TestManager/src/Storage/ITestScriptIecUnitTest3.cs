// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>Adds the run of the test application alone.</summary>
    [ReleasedInterface]
    public interface ITestScriptIecUnitTest3 : ITestScriptIecUnitTest2
    {
        bool SingleApplicationMode { get; set; }
    }
}
