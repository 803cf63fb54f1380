// Stand-in of the host (IDE core) type IHotkeysConfiguration: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>The hotkeys configured for a visualization. (Members are added as parts need them.)</summary>
    public interface IHotkeysConfiguration
    {
    }
}
