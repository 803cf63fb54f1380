// Stand-in of the host (IDE core) type StdServiceTags: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Online
{
    /// <summary>Tags every service reply may hold.</summary>
    public static class StdServiceTags
    {
        /// <summary>The reply tag that carries an error code of the online service layer instead of a result.</summary>
        public const int TagOnlineServiceError = 0xFF7F;
    }
}
