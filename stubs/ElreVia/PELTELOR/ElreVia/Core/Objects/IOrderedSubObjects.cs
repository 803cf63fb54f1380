// Stand-in of the host (IDE core) type IOrderedSubObjects: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An object whose children keep the order they were put in (e.g. the instances of a slot).</summary>
    public interface IOrderedSubObjects
    {
        /// <summary>The index of the child among the object's children; -1 when it is none of them.</summary>
        int GetChildIndex(Guid gdChild);
    }
}
