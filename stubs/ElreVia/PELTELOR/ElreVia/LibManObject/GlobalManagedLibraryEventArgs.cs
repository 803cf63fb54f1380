// Stand-in of the host (IDE core) type GlobalManagedLibraryEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A library installed into or removed from any repository, by its display name (the repository is null when the library lies in none of them).</summary>
    public class GlobalManagedLibraryEventArgs : EventArgs
    {
        public GlobalManagedLibraryEventArgs(string stDisplayName, IManagedLibraryRepository repository)
        {
            DisplayName = stDisplayName;
            Repository = repository;
        }
        
        public string DisplayName { get; }
        
        public IManagedLibraryRepository Repository { get; }
    }
}
