// Stand-in of the host (IDE core) type IWatchListView5: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.WatchList
{
    /// <summary>Fifth version: a second key for the column settings.</summary>
    public interface IWatchListView5 : IWatchListView
    {
        Guid PersistenceGuid2 { get; set; }
    }
}
