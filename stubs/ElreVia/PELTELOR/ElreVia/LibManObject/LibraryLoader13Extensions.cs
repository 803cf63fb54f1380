// Stand-in of the host (IDE core) type LibraryLoader13Extensions: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Members of the library loader and the library manager that 219 calls, on the faces the stand-in has.</summary>
    public static class LibraryLoader13Extensions
    {
        extension(ILibraryLoader13 loader)
        {
            /// <summary>The display names of the libraries the application (Guid.Empty: the project) references directly.</summary>
            public string[] GetReferencedLibraries(int nProjectHandle, Guid applicationObjectGuid, string stTitle, string stCompany)
            {
                return loader.GetReferencedLibraries(nProjectHandle, applicationObjectGuid, stTitle, stCompany, false, true);
            }

            /// <summary>Adds a reference to the library as a system library and loads it (the stand-in's library manager
            /// marks no reference hidden, so <paramref name="bHidden"/> changes nothing).</summary>
            public void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid, bool bHidden)
            {
                loader.LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, true);
            }

            /// <summary>Adds a reference to the library as a system library and loads it.</summary>
            public void LoadSystemLibrary(string stDisplayName, int nProjectHandle, Guid applicationObjectGuid)
            {
                loader.LoadLibrary(stDisplayName, nProjectHandle, applicationObjectGuid, true);
            }

            /// <summary>Adds a placeholder reference as a system library and loads its resolution.</summary>
            public string LoadSystemPlaceholderLibrary(string stPlaceholderName, string stDefaultResolution, int nProjectHandle, Guid applicationObjectGuid, Guid resolverGuid)
            {
                return loader.LoadPlaceholderLibrary(stPlaceholderName, stDefaultResolution, nProjectHandle, applicationObjectGuid, resolverGuid, true);
            }
        }

        extension(ILibManObject3 libMan)
        {
            /// <summary>The position of the item in the library manager; -1 when it is not there.</summary>
            public int IndexOf(ILibManItem item)
            {
                for (int i = 0; i < libMan.Count; i++)
                    if (object.Equals(libMan[i], item))
                        return i;
                return -1;
            }

            /// <summary>Removes the item at that position.</summary>
            public void RemoveAt(int nIndex)
            {
                libMan.Remove(libMan[nIndex]);
            }
        }
    }
}
