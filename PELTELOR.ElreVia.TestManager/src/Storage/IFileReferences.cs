// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>The files a test report references.</summary>
    [ReleasedInterface]
    public interface IFileReferences : System.Collections.Generic.IEnumerable<IFileReference>
    {
        /// <summary>The folder the file paths are relative to.</summary>
        string BaseDirectory { get; }
        bool Contains(string stId);
    }
}
