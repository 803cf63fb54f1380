// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>Name, version and category of a test script stored in a repository.</summary>
    [ReleasedInterface]
    public interface ITestScriptInformation
    {
        string Name { get; set; }
        string FullName { get; }
        System.Version Version { get; set; }
        ITestCategory Category { get; set; }
        string Title { get; set; }
        string Description { get; set; }
        string Author { get; set; }
    }
}
