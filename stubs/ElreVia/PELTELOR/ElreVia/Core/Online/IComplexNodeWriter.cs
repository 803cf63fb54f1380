// Stand-in of the host (IDE core) type IComplexNodeWriter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A tag of a request that holds other tags.</summary>
    public interface IComplexNodeWriter
    {
        IComplexNodeWriter AddComplexTag(uint tagId);

        IDataNodeWriter AddDataTag(uint tagId, ContentAlignment alignment);

        IComplexNodeWriter AddComplexTag(int tagId);

        IDataNodeWriter AddDataTag(int tagId, ContentAlignment alignment);
    }
}
