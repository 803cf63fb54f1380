// Stand-in of the host (IDE core) type IBookmarkManager: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Bookmarks
{
    /// <summary>The bookmarks of the open projects.</summary>
    public interface IBookmarkManager
    {
        event BookmarkEventHandler BookmarkSet;

        event BookmarkEventHandler BookmarkCleared;

        /// <summary>The bookmarks of an object.</summary>
        IBookmark[] GetBookmarks(int nProjectHandle, Guid objectGuid);
    }
}
