// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A file reference whose path can be changed.</summary>
    [ReleasedInterface]
    public interface IFileReference2 : IFileReference
    {
        new string FilePath { get; set; }
    }
}
