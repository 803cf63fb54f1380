// Stand-in of the host (IDE core) type IToolBoxItem: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ToolBox
{
    /// <summary>An item of the toolbox view, dragged into an editor.</summary>
    public interface IToolBoxItem
    {
    }
}
