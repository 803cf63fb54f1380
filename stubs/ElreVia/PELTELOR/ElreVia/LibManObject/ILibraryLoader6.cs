// Stand-in of the host (IDE core) type ILibraryLoader6: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Adds libraries to an application's library manager.</summary>
    public interface ILibraryLoader6
    {
        /// <summary>Adds a placeholder library, resolved by <paramref name="stDefaultResolution"/> unless the device resolves it otherwise.</summary>
        string LoadPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid, bool bSystemLibrary);
    }
}
