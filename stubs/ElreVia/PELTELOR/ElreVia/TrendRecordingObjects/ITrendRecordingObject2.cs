// Stand-in of the host (IDE core) type ITrendRecordingObject2 (of the trend recording plug-in): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>A trend recording (below the trend recording manager): what it records (its packet), how often, how much it keeps.</summary>
    public interface ITrendRecordingObject2 : IObject
    {
        /// <summary>The recorded values are stored every so many milliseconds.</summary>
        uint StoreEveryNMilliseconds { get; set; }

        /// <summary>How the storage of the records is limited.</summary>
        IFileLimit Limit { get; set; }

        byte MaxNumberOfVariables { get; set; }

        /// <summary>The variables recorded, the condition and task of the recording.</summary>
        ITraceMgrPacket Packet { get; set; }
    }
}
