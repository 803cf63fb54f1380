// Stand-in of the host (IDE core) type DataElementWatches: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.DeviceObject;

namespace PELTELOR.ElreVia
{
    /// <summary>
    /// Watching a device parameter online, as 247 and 261 ask for it (extension members: IDataElement2 has implementers
    /// in the repository without them; in the root namespace, so that every caller below it sees them). A parameter's
    /// value is read from the device's controller; the stand-in reaches no controller, so no parameter can be watched.
    /// </summary>
    public static class DataElementWatches
    {
        extension(IDataElement2 element)
        {
            public bool CanWatch
            {
                get { return false; }
            }

            public IOnlineVarRef CreateWatch()
            {
                return null;
            }
        }
    }
}
