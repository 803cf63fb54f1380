// Stand-in of the host (IDE core) type IFoldHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Controls.Controls
{
    /// <summary>Tells the fold (indentation) level of a line.</summary>
    public interface IFoldHandler
    {
        int GetFoldLevel(Buffer buffer, int nLine);
    }
}
