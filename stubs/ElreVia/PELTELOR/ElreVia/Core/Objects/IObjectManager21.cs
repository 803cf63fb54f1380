// Stand-in of the host (IDE core) type IObjectManager21: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A later version of the object manager. (Members are added as parts need them.)</summary>
    public interface IObjectManager21 : IObjectManager20
    {
    }
}
