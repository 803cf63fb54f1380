// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A test script element that runs the IEC unit tests of libraries.</summary>
    [ReleasedInterface]
    public interface ITestScriptIecUnitTest : IExternalTestScriptSequenceElement
    {
        string Title { get; set; }
        List<ILibraryReference> Libraries { get; }
        List<string> ExcludedCategories { get; }
        List<string> ExcludedFunctions { get; }
    }
}
