// Stand-in of the host (IDE core) type IGreedyColumnWidth: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>A column that takes the width the other columns leave.</summary>
    public interface IGreedyColumnWidth : IColumnWidth
    {
    }
}
