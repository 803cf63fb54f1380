// Stand-in of the host (IDE core) type IToolBoxCategory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ToolBox
{
    /// <summary>A category of toolbox items.</summary>
    public interface IToolBoxCategory
    {
        string Text { get; }

        string Description { get; }
    }
}
