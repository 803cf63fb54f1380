// Stand-in of the host (IDE core) type IPrintable: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>A view that can be printed (all of it, or a range).</summary>
    public interface IPrintable
    {
        IPrintPainter CreatePrintPainter(long nPosition, int nLength);
    }
}
