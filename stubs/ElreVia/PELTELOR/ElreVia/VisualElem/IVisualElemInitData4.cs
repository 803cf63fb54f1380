// Stand-in of the host (IDE core) type IVisualElemInitData4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>What a new visual element is made of, fourth version: the hotkeys.</summary>
    public interface IVisualElemInitData4 : IVisualElemInitData3
    {
        object AvailableHotkeysProvider { get; }

        object HotkeysConfiguration { get; }
    }
}
