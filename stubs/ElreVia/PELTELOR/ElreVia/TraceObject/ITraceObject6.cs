// Stand-in of the host (IDE core) type ITraceObject6: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>A trace object of a project.</summary>
    public interface ITraceObject6 : ITraceObject
    {
        ITraceRecord6 Record { get; }
    }
}
