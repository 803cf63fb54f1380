// Stand-in of the host (IDE core) type IAbsoluteColumnWidth: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    public interface IAbsoluteColumnWidth : IColumnWidth
    {
        /// <summary>The width (in tenths of a millimetre).</summary>
        int Width { get; }
    }
}
