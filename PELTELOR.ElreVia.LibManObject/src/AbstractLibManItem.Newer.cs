// Missing code of part 180 (not shipped): the members of the library references that the newer half (part 146) calls, written for this build.
using System;

namespace PELTELOR.ElreVia.LibManObject
{
    public abstract partial class AbstractLibManItem
    {
        /// <summary>A copy (its library resolved within the context) that belongs to the given top-level library manager object.</summary>
        public ILibManItem CloneAndAssignRootObject(ILibraryResolutionContext ctx, int nRootLibManProjectHandle, Guid rootLibManObjectGuid)
        {
            AbstractLibManItem clone = (AbstractLibManItem)Clone(ctx);
            clone.RootLibManProjectHandle = -1;
            clone.RootLibManObjectGuid = Guid.Empty;
            clone.RootLibManProjectHandle = nRootLibManProjectHandle;
            clone.RootLibManObjectGuid = rootLibManObjectGuid;
            return clone;
        }

        /// <summary>The library's file (the context only caches the lookups of this build's references, so it changes nothing).</summary>
        public string GetPath(ILibraryResolutionContext ctx)
        {
            return Path;
        }
    }
}
