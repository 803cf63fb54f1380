// Stand-in of the host (IDE core) type ICellContent: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Printing
{
    /// <summary>What a header/footer cell shows (a text or a picture).</summary>
    public interface ICellContent
    {
    }
}
