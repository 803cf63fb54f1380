// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A category (folder) of a test repository.</summary>
    [ReleasedInterface]
    public interface ITestCategory
    {
        string Name { get; }
        string FullName { get; }
        ITestCategory ParentCategory { get; }
        ITestCategories ChildCategories { get; }
    }
}
