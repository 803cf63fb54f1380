// Stand-in of the host (IDE core) type IServiceHeader: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The header of a service reply (group, service, session). (Members are added as parts need them.)</summary>
    public interface IServiceHeader
    {
        uint CommandGroup { get; }

        ushort Command { get; }
    }
}
