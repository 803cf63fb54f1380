// Stand-in of the host (IDE core) type ILibManObject9: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.LibManObject
{
    public interface ILibManObject9 : ILibManObject8
    {

        /// <summary>The hierarchy of referenced libraries with each library's dependencies given once (later references of a library have no children).</summary>
        IEnumerable<ILibManNode> GetLibraryHierarchyCompact();
    }
}
