// Stand-in of the host (IDE core) member ILibraryLoader6.LoadLibrary, as an extension so the implementers of ILibraryLoader6 need no change.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    public static class LibraryLoader6Extensions
    {
        /// <summary>Adds the library to the application (273 calls it on ILibraryLoader6): the loader's ILibraryLoader13 does it.</summary>
        public static void LoadLibrary(this ILibraryLoader6 loader, string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bSystemLibrary)
        {
            ILibraryLoader13 loader13 = loader as ILibraryLoader13;
            if (loader13 == null)
                throw new NotSupportedException("The library loader cannot add libraries to an application.");
            loader13.LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, bSystemLibrary);
        }
    }
}
