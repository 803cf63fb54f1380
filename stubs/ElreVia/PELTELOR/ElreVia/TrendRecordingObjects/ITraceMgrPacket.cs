// Stand-in of the host (IDE core) type ITraceMgrPacket (of the trend recording plug-in): a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>A packet of the trace manager: the variables recorded together, in a task, while a condition holds.</summary>
    public interface ITraceMgrPacket
    {
        string PacketName { get; set; }

        /// <summary>The task the values are recorded in.</summary>
        string TaskName { get; set; }

        /// <summary>The recording runs while this holds (an expression; empty: always).</summary>
        string Condition { get; set; }

        ITraceMgrVariable[] Variables { get; }

        void AddVariable(ITraceMgrVariable variable);
    }
}
