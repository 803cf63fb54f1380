// Stand-in of the host (IDE core) type IAvailableHotkeysProvider: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>Gives the hotkeys that visual elements can use. (Members are added as parts need them.)</summary>
    public interface IAvailableHotkeysProvider
    {
    }
}
