// Stand-in of the host (IDE core) type ManagedLibraryEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed into or removed from a repository.</summary>
    public class ManagedLibraryEventArgs : EventArgs
    {
        public ManagedLibraryEventArgs(IManagedLibrary library, IManagedLibraryRepository repository)
        {
            Library = library;
            Repository = repository;
        }
        
        public IManagedLibrary Library { get; }
        
        public IManagedLibraryRepository Repository { get; }
    }
}
