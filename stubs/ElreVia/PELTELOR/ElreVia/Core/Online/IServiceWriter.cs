// Stand-in of the host (IDE core) type IServiceWriter: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A request to a controller that is written whole by its writer (e.g. bytes a browser posted; 138).</summary>
    public interface IServiceWriter
    {
    }
}
