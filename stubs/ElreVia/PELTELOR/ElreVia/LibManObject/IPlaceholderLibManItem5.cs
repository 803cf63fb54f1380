// Stand-in of the host (IDE core) type IPlaceholderLibManItem5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A placeholder reference of the newer kind, which the host resolves when it is unbound.</summary>
    public interface IPlaceholderLibManItem5 : IPlaceholderLibManItem4
    {
    }
}
