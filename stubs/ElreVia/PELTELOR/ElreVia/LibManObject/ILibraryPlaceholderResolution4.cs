// Stand-in of the host (IDE core) type ILibraryPlaceholderResolution4: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.TargetSettings;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Placeholder resolution, face 4 (no part of this build implements it).</summary>
    public interface ILibraryPlaceholderResolution4 : ILibraryPlaceholderResolution3
    {
        /// <summary>As face 3, and the result before a version wildcard in it was resolved.</summary>
        string ResolvePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName, string stDefaultLibrary, bool bConsiderRedirection, out string stDefaultNamespace, out string stResolutionInfo, out bool bHasBeenRedirected, out string stResultPossiblyWithWildcard);

        /// <summary>Whether the device's target settings name the placeholder.</summary>
        bool IsDevicePlaceholder(ITargetSettings tarset, Guid appObjectGuid, string stPlaceholderName);
    }
}
