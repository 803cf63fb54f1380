// Stand-in of the host (IDE core) type IVisualElemInitData5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.VisualElem
{
    /// <summary>What a new visual element is made of, fifth version: the project.</summary>
    public interface IVisualElemInitData5 : IVisualElemInitData4
    {
        int ProjectHandle { get; }
    }
}
