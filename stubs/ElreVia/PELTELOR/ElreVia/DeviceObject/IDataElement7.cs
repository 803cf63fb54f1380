// Stand-in of the host (IDE core) type IDataElement7: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the data element interface.</summary>
    public interface IDataElement7 : IDataElement
    {
    }
}
