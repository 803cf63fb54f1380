// Stand-in of the host (IDE core) type ICommandManager11: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core
{
    public interface ICommandManager11 : ICommandManager10
    {
    }
}
