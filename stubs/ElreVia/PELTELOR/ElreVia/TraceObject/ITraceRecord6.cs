// Stand-in of the host (IDE core) type ITraceRecord6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>The recording settings of a trace.</summary>
    public interface ITraceRecord6
    {
        /// <summary>Makes sure the trace has a diagram configuration; true when one had to be made.</summary>
        bool AssureDiagramConfiguration();
    }
}
