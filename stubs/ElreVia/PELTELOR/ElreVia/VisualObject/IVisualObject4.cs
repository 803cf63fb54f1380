// Stand-in of the host (IDE core) type IVisualObject4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualObject
{
    /// <summary>A visualization object, fourth version: its hotkeys.</summary>
    public interface IVisualObject4 : IVisualObject
    {
        IHotkeysConfiguration Hotkeys { get; }
    }
}
