// Stand-in of the host (IDE core) type IModuleReferenceObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A module reference object of the application composer.</summary>
    public interface IModuleReferenceObject
    {
    }
}
