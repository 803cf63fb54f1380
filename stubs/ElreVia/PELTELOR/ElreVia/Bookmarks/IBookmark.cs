// Stand-in of the host (IDE core) type IBookmark: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.Bookmarks
{
    /// <summary>A bookmark: the object and the position (line id and offset) it marks.</summary>
    public interface IBookmark
    {
        int ProjectHandle { get; }

        Guid ObjectGuid { get; }

        long Position { get; }
    }
}
