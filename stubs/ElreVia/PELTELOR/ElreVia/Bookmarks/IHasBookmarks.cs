// Stand-in of the host (IDE core) type IHasBookmarks: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Bookmarks
{
    /// <summary>A view that bookmarks can be set in: it tells where a bookmark at a position goes.</summary>
    public interface IHasBookmarks
    {
        long ModifyPositionForBookmark(long nPosition);
    }
}
