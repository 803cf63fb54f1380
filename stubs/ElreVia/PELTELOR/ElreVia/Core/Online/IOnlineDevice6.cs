// Stand-in of the host (IDE core) type IOnlineDevice6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    public interface IOnlineDevice6 : IOnlineDevice3
    {
    }
}
