// Stand-in of the host (IDE core) type IRelativeColumnWidth: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    public interface IRelativeColumnWidth : IColumnWidth
    {
        /// <summary>The width (in tenths of a per cent of the printable width).</summary>
        int Width { get; }
    }
}
