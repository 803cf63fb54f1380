// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>An automation-platform test case element of a test script.</summary>
    [ReleasedInterface]
    public interface ITestScriptAutomationPlatformTest : IExternalTestScriptSequenceElement
    {
        string Title { get; set; }
        /// <summary>The test assemblies to run (file paths or plug-in guids; "#" starts a comment).</summary>
        IList<string> Assemblies { get; }
        bool CategoryFilterEnabled { get; set; }
        IList<string> Categories { get; }
        bool IncludeEmptyCategory { get; set; }
    }
}
