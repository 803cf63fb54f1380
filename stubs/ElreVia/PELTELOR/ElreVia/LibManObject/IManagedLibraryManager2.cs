// Stand-in of the host (IDE core) type IManagedLibraryManager2: a plain replacement so the parts compile and run; not the real host.

using System;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>The installed libraries of all repositories, face 2 (implemented by part 180's ManagedLibraryManager). (Members are added as parts need them.)</summary>
    public interface IManagedLibraryManager2 : IManagedLibraryManager
    {
        /// <summary>A library was installed into one of the repositories.</summary>
        event EventHandler<GlobalManagedLibraryEventArgs> Installed;

        /// <summary>A library was removed from one of the repositories.</summary>
        event EventHandler<GlobalManagedLibraryEventArgs> Uninstalled;
    }
}
