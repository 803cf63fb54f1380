// Stand-in of the host (IDE core) type IHasDynamicIcons: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A factory whose icons depend on the object shown.</summary>
    public interface IHasDynamicIcons
    {
    }
}
