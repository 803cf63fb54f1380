// Stand-in of the host (IDE core) type ReporterUsage: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Licensing
{
    /// <summary>When a licensing reporter is asked: at start, or later while the program runs.</summary>
    public enum ReporterUsage
    {
        Startup,
        Runtime
    }
}
