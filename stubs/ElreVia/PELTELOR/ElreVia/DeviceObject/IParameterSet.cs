// Stand-in of the host (IDE core) type IParameterSet: a plain replacement so the parts compile and run; not the real host.
using System.Collections;

namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>
    /// The parameters of a device or connector by id. Implemented by the device object plug-in's
    /// stand-in half (stubs/DeviceObject/): a member added here needs its implementation there.
    /// </summary>
    public interface IParameterSet : IEnumerable
    {
        int Count { get; }

        /// <summary>The parameter at the position (0 to Count - 1).</summary>
        IParameter this[int nIndex] { get; }

        bool Contains(long lParameterId);

        /// <summary>The parameter with the id, or null.</summary>
        IParameter GetParameter(long lParameterId);

        void RemoveParameter(long lParameterId);

        /// <summary>Adds a parameter of the type (e.g. "std:string"), with its online and offline access, and returns it.</summary>
        IParameter AddParameter(long lParameterId, string stName, AccessRight onlineAccess, AccessRight offlineAccess, ChannelType channelType, string stType);
    }
}
