// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A file referenced by a test report.</summary>
    [ReleasedInterface]
    public interface IFileReference
    {
        string Id { get; }
        /// <summary>Path of the file relative to the report's base directory.</summary>
        string FilePath { get; }
    }
}
