// Stand-in of the host (IDE core) type ITraceMgrVariable (of the trend recording plug-in): a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TrendRecordingObjects
{
    /// <summary>A variable of a packet of the trace manager.</summary>
    public interface ITraceMgrVariable
    {
        /// <summary>The variable's path as written (e.g. PLC_PRG.fb.x).</summary>
        string VariableName { get; set; }
    }
}
