// Stand-in of the host (IDE core) type ITraceVariable of the trace object plug-in: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>A variable recorded by a trace.</summary>
    public interface ITraceVariable
    {
        /// <summary>The variable's expression (an IEC access path or a parameter location).</summary>
        string Variable { get; set; }

        /// <summary>The scaling of the variable's own Y axis.</summary>
        IAxisSettings YAxisSettings { get; set; }
    }
}
