// Stand-in of the host (IDE core) type ILibraryLoader15: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Adds the resolution of the unbound placeholders below a library reference of an application (implemented by part 146's LibraryLoader).</summary>
    public interface ILibraryLoader15 : ILibraryLoader6
    {
        /// <summary>Resolves the placeholders the library (and the libraries it references) leaves unbound; a <paramref name="filter"/> limits the placeholder names, null means all.</summary>
        void ResolveUnboundPlaceholdersRecursively(int nProjectHandle, Guid applicationObjectGuid, ILibManItem libManItem, IList<string> filter);
    }
}
