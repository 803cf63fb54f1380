// Stand-in of the host (IDE core) type ILibraryPlaceholderResolutionEx: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Resolves library names through the mappings of the application (implemented by part 180's MappingResolution).</summary>
    public interface ILibraryPlaceholderResolutionEx
    {
        string ResolvePlaceholder(Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace);
    }
}
