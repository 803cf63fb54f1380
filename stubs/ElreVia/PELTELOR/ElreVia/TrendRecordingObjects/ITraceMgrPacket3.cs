// Stand-in of the host (IDE core) type ITraceMgrPacket3 (of the trend recording plug-in): a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>A packet of the trace manager, third version: makes new packets with the default settings.</summary>
    public interface ITraceMgrPacket3 : ITraceMgrPacket
    {
        ITraceMgrPacket CreateDefaultInstance();
    }
}
