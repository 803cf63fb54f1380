// Stand-in of the host (IDE core) type LibrarySetChangedEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The libraries added to and removed from an application, and those it uses now.</summary>
    public class LibrarySetChangedEventArgs : EventArgs
    {
        public LibrarySetChangedEventArgs(int nProjectHandle, Guid appObjectGuid, string[] addedLibraries, string[] removedLibraries, string[] currentlyUsedLibraries)
        {
            ProjectHandle = nProjectHandle;
            AppObjectGuid = appObjectGuid;
            AddedLibraries = addedLibraries ?? new string[0];
            RemovedLibraries = removedLibraries ?? new string[0];
            CurrentlyUsedLibraries = currentlyUsedLibraries ?? new string[0];
        }
        
        public int ProjectHandle { get; }
        
        public Guid AppObjectGuid { get; }
        
        public string[] AddedLibraries { get; }
        
        public string[] RemovedLibraries { get; }
        
        public string[] CurrentlyUsedLibraries { get; }
    }
}
