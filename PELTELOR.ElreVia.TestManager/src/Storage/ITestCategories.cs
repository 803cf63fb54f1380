// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>The child categories of a category, or the root categories of a repository.</summary>
    [ReleasedInterface]
    public interface ITestCategories : System.Collections.Generic.IEnumerable<ITestCategory>
    {
        int Count { get; }
        ITestCategory this[string stName] { get; }
        ITestCategory Add(string stName);
    }
}
