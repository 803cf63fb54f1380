// Stand-in of the host (IDE core) type BookmarkEventHandler: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Bookmarks
{
    /// <summary>A bookmark was set or cleared.</summary>
    public delegate void BookmarkEventHandler(object sender, BookmarkEventArgs e);
}
