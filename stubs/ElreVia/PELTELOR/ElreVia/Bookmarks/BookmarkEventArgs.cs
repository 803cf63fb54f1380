// Stand-in of the host (IDE core) type BookmarkEventArgs: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Bookmarks
{
    /// <summary>The bookmark that was set or cleared.</summary>
    public class BookmarkEventArgs : EventArgs
    {
        public BookmarkEventArgs(IBookmark bookmark)
        {
            Bookmark = bookmark;
        }

        public IBookmark Bookmark { get; }
    }
}
