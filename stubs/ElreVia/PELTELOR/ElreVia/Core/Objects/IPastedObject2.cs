// Stand-in of the host (IDE core) type IPastedObject2: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A pasted object that also tells the node it was copied from.</summary>
    public interface IPastedObject2 : IPastedObject
    {
        /// <summary>The parent node of the source of the copy.</summary>
        Guid SrcParentSVNodeGuid { get; }
    }
}
