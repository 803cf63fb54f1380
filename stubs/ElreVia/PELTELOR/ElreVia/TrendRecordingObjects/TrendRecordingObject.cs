// Stand-in of the host (IDE core) type TrendRecordingObject (of the trend recording plug-in): a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>A trend recording (below the trend recording manager): its packet, storage interval and limit.</summary>
    [TypeGuid("{B57E0C92-3A14-4F6D-8D29-C6A0F3E51B78}")]
    public class TrendRecordingObject : GenericObject2, ITrendRecordingObject2
    {
        public IMetaObject MetaObject { get; set; }

        [DefaultSerialization("StoreEveryNMilliseconds")]
        public uint StoreEveryNMilliseconds { get; set; }

        [DefaultSerialization("Limit")]
        public IFileLimit Limit { get; set; }

        [DefaultSerialization("MaxNumberOfVariables")]
        public byte MaxNumberOfVariables { get; set; }

        [DefaultSerialization("Packet")]
        public ITraceMgrPacket Packet { get; set; }
    }
}
