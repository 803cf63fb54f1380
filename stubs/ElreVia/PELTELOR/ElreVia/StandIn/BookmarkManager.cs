// Stand-in of the host (IDE core) type BookmarkManager: a plain replacement so the parts compile and run; not the real host.
using System;
using PELTELOR.ElreVia.Bookmarks;
using PELTELOR.ElreVia.Core.Components;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The bookmark manager of the stand-in host. The stand-in has no bookmark commands, so no
    /// bookmark is ever set: an object has none.
    /// </summary>
    [TypeGuid("{5D2A7C41-8E36-4F0B-9B1D-6C3E8A2F7D15}")]
    [SystemInterface("PELTELOR.ElreVia.Bookmarks.IBookmarkManager")]
    public class BookmarkManager : IBookmarkManager
    {
        public event BookmarkEventHandler BookmarkSet { add { } remove { } }

        public event BookmarkEventHandler BookmarkCleared { add { } remove { } }

        public IBookmark[] GetBookmarks(int nProjectHandle, Guid objectGuid)
        {
            return new IBookmark[0];
        }
    }
}
