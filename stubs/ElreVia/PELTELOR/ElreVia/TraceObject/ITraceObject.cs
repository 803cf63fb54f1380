// Stand-in of the host (IDE core) type ITraceObject: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.TraceObject
{
    /// <summary>A trace object of a project (259 finds trace objects by this type).</summary>
    public interface ITraceObject
    {
    }
}
