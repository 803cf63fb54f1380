// Stand-in of the host (IDE core) type IParameter8: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    public interface IParameter8 : IParameter4
    {
        void SetAccessRight(bool bOnline, AccessRight accessRight);
    }
}
