// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>Adds the login retries and the white lists of categories and functions.</summary>
    [ReleasedInterface]
    public interface ITestScriptIecUnitTest4 : ITestScriptIecUnitTest3
    {
        int LoginRetries { get; set; }
        List<string> SelectedCategories { get; }
        List<string> SelectedFunctions { get; }
    }
}
