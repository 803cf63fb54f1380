// Stand-in of the host (IDE core) type IGenericEmbeddedObject3WayMerger: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Merges two versions of an object by merging its embedded objects one by one (part 185 holds it).</summary>
    public interface IGenericEmbeddedObject3WayMerger
    {
        /// <summary>Every embedded object type has a merger.</summary>
        bool AcceptsObjectType(Type[] embeddedObjectTypes);

        MergeResult Merge(MergeFlags flags, IObject destinationObject, IObject baseObject, IObject incomingObject);
    }
}
