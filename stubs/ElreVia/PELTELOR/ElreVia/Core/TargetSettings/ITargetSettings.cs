// Stand-in of the host (IDE core) type ITargetSettings: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.TargetSettings
{
    /// <summary>The target settings of one device description. (Members are added as parts need them.)</summary>
    public interface ITargetSettings
    {
    }
}
