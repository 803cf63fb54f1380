// Stand-in of the host (IDE core) type GenericCollectionSerializationMode: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>How the archive stores a collection member of a persistent object (asked per member; null: as the archive decides).</summary>
    public enum GenericCollectionSerializationMode
    {
        /// <summary>The collection is stored as one serialized value (the way of older storage versions).</summary>
        Serialize,
        /// <summary>Each element is stored as an archive value of its own.</summary>
        Elementwise
    }
}
