// Stand-in of the host (IDE core) type ILibraryFilterProvider: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A plug-in that hides libraries from the library manager's lists.</summary>
    public interface ILibraryFilterProvider
    {
        /// <summary>Whether the library with the display name is shown for the library manager object of the project.</summary>
        bool DisplayLibrary(int nProjectHandle, Guid libManObjectGuid, string stDisplayName, bool bExpertMode);
    }
}
