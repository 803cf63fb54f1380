// Stand-in of the host (IDE core) type IHasToolBoxItems: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ToolBox
{
    /// <summary>An editor or provider that offers toolbox items.</summary>
    public interface IHasToolBoxItems
    {
        /// <summary>The items it offers now (null or empty when none).</summary>
        IToolBoxItem[] ToolBoxItems { get; }
    }
}
