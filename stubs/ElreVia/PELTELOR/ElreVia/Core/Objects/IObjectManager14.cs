// Stand-in of the host (IDE core) type IObjectManager14: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    public interface IObjectManager14 : IObjectManager13
    {
    }
}
