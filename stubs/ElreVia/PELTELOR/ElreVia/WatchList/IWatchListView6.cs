// Stand-in of the host (IDE core) type IWatchListView6: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.WatchList
{
    /// <summary>Sixth version: the object whose variables are listed.</summary>
    public interface IWatchListView6 : IWatchListView5
    {
        void SetObject(int nProjectHandle, Guid objectGuid);
    }
}
