// Stand-in of the host (IDE core) type IGateway4: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>A gateway that can switch to another device of a trusted (known) identity.</summary>
    public interface IGateway4 : IGateway3
    {
    }
}
