// Stand-in of the host (IDE core) type ICustomizedListCommand3: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Commands
{
    public interface ICustomizedListCommand3
    {
    }
}
