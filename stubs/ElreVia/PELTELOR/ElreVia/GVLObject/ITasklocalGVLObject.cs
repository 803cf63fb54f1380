// Stand-in of the host (IDE core) type ITasklocalGVLObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.GVLObject
{
    public interface ITasklocalGVLObject : IGVLObject
    {
    }
}
