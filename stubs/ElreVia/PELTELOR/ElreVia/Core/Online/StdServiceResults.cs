// Stand-in of the host (IDE core) type StdServiceResults: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Error codes of the online service layer (in the <see cref="StdServiceTags.TagOnlineServiceError"/> tag).</summary>
    public static class StdServiceResults
    {
        public const ushort SvcNotSupported = 0x0001;
        public const ushort SvcCodeNotAvailable = 0x0002;
    }
}
