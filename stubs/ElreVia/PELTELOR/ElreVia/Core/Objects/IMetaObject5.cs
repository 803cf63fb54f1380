// Stand-in of the host (IDE core) type IMetaObject5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A meta object, face 5.</summary>
    public interface IMetaObject5 : IMetaObject4
    {
        /// <summary>Whether the object was read incompletely (part of its stored values could not be read).</summary>
        bool DeserializedIncompletely { get; }
    }
}
