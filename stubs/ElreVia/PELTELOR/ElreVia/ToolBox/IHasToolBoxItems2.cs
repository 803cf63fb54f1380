// Stand-in of the host (IDE core) type IHasToolBoxItems2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ToolBox
{
    /// <summary>A toolbox item provider that says whether it offers items at the moment.</summary>
    public interface IHasToolBoxItems2 : IHasToolBoxItems
    {
        bool HasToolBoxItems { get; }
    }
}
