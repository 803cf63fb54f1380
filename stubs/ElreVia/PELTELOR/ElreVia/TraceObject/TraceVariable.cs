// Stand-in of the host (IDE core) type TraceVariable of the trace object plug-in: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>A variable recorded by a trace: its expression and its Y axis.</summary>
    public class TraceVariable : ITraceVariable
    {
        public string Variable { get; set; } = string.Empty;

        public IAxisSettings YAxisSettings { get; set; } = new AxisSettings();
    }
}
