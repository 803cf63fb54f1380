// Stand-in of the host (IDE core) type ICFCImplementationObject: a plain replacement so the parts compile and run; not the real host.
using System.Collections;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CFCObject
{
    /// <summary>The CFC implementation of a POU: its elements and connections.</summary>
    public interface ICFCImplementationObject : IObject
    {
        /// <summary>The elements and connections (ICFCItem).</summary>
        IList Items { get; }

        /// <summary>The item with the id (elements, their pins and texts, connections), or null.</summary>
        ICFCItem Find(long nId);
    }
}
