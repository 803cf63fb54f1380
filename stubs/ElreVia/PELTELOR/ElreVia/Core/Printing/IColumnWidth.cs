// Stand-in of the host (IDE core) type IColumnWidth: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>The width of a header/footer column: absolute, relative, or greedy (what the others leave).</summary>
    public interface IColumnWidth
    {
    }
}
