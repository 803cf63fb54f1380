// Stand-in of the host (IDE core) type IArchiveWriter4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>An archive writer, face 4.</summary>
    public interface IArchiveWriter4 : IArchiveWriter3
    {
        /// <summary>Stores every collection as a plain (non-generic) collection.</summary>
        bool ForceNonGenericCollectionSerialization { get; set; }
    }
}
