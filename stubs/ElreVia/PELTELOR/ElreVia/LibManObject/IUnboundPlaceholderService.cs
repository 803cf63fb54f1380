// Stand-in of the host (IDE core) type IUnboundPlaceholderService: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>Resolves the unbound placeholders of a reference and of the libraries it depends on. Implemented by parts (146's UnboundPlaceholderService): members added here must be there too.</summary>
    public interface IUnboundPlaceholderService
    {
        /// <summary>Resolves the placeholders of the reference <paramref name="lmi"/> of the library manager object and of its dependencies; a <paramref name="filter"/> limits the placeholder names.</summary>
        void ResolveUnboundPlaceholdersRecursively(int projectHandle, Guid objectGuid, ILibManItem lmi, IList<string> filter);
    }
}
