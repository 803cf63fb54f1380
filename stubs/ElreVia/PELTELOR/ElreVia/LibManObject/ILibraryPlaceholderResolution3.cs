// Stand-in of the host (IDE core) type ILibraryPlaceholderResolution3: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Placeholder resolution that considers the redirections of the application's library manager.</summary>
    public interface ILibraryPlaceholderResolution3 : ILibraryPlaceholderResolution2
    {
        string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected);
    }
}
