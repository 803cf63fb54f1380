// Stand-in of the host (IDE core) type IModuleSlotObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Composer
{
    /// <summary>A module slot object of the application composer.</summary>
    public interface IModuleSlotObject
    {
    }
}
