// Stand-in of the host (IDE core) type IVisualElemInitData2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>What a new visual element is made of, second version (the members are on <see cref="IVisualElemInitData3"/>).</summary>
    public interface IVisualElemInitData2 : IVisualElemInitData
    {
    }
}
