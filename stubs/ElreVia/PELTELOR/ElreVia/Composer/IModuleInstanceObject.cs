// Stand-in of the host (IDE core) type IModuleInstanceObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A module instance object of the application composer.</summary>
    public interface IModuleInstanceObject
    {
    }
}
