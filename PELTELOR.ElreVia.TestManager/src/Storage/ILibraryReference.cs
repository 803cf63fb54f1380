// Missing code of the test manager family (not shipped in any part), written for this build with only the members its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.TestManager.Storage
{
    /// <summary>A library referenced by a test script: name, version and company.</summary>
    [ReleasedInterface]
    public interface ILibraryReference
    {
        string Name { get; set; }
        string Version { get; set; }
        string Company { get; set; }
    }
}
