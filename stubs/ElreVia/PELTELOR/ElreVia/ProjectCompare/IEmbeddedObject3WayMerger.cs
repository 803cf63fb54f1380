// Stand-in of the host (IDE core) type IEmbeddedObject3WayMerger: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A plug-in that merges the changes of two versions of an embedded object of the type it accepts.</summary>
    public interface IEmbeddedObject3WayMerger
    {
        bool AcceptsObjectType(Type embeddedObjectType);

        MergeFlags GetSupportedMergeFlags(Type embeddedObjectType);

        /// <summary>Merges the incoming object's changes against the base into the destination object.</summary>
        MergeResult Merge(MergeFlags flags, IEmbeddedObject destinationObject, IEmbeddedObject baseObject, IEmbeddedObject incomingObject);

        /// <summary>As the three-object merge, with the older version the destination started from (the base may be null).</summary>
        MergeResult Merge(MergeFlags flags, IEmbeddedObject destinationObject, IEmbeddedObject baseObject, IEmbeddedObject incomingObject, IEmbeddedObject olderObject);
    }
}
