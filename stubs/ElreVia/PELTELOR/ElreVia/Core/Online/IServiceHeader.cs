// Stand-in of the host (IDE core) type IServiceHeader: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>The header of a service reply (group, service, session). (Members are added as parts need them.)</summary>
    public interface IServiceHeader
    {
        uint CommandGroup { get; }

        ushort Command { get; }

        /// <summary>The tag that opens the header (138 writes the header back for a browser).</summary>
        ushort HeaderTag { get; }

        /// <summary>The length of the header after its first four bytes.</summary>
        ushort Length { get; }

        /// <summary>The session of the device the reply belongs to.</summary>
        uint DeviceSessionId { get; }

        /// <summary>The length of the content that follows the header.</summary>
        uint ContentLength { get; }
    }
}
