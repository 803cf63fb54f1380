// Stand-in of the host (IDE core) type ITraceObject5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>A trace object that makes new trace variables.</summary>
    public interface ITraceObject5 : ITraceObject
    {
        /// <summary>A new variable with default settings (not yet added to the trace).</summary>
        ITraceVariable CreateTraceVariable();
    }
}
