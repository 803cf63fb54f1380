// Stand-in of the host (IDE core) type IGateway2: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A gateway that can reach a controller at a known address (through its device scan).</summary>
    public interface IGateway2 : IGateway
    {
    }
}
