// Stand-in of the host (IDE core) type ILibraryPlaceholderResolutionEx2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Mapping resolution with a description of how it resolved.</summary>
    public interface ILibraryPlaceholderResolutionEx2 : ILibraryPlaceholderResolutionEx
    {
        string ResolvePlaceholder(Guid applicationObjectGuid, string stPlaceholderName, string stDefaultLibrary, out string stDefaultNamespace, out string stResolutionInfo);
    }
}
