// Stand-in of the host (IDE core) type AcceptStateExtensions: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Reading and setting the content flag of an accept state.</summary>
    public static class AcceptStateExtensions
    {
        public static bool IsContentAccepted(this AcceptState acceptState)
        {
            return (acceptState & AcceptState.ContentAccepted) != 0;
        }

        /// <summary>The state with the content flag set or cleared (the other flags stay).</summary>
        public static AcceptState SetContentAccepted(this AcceptState acceptState, bool bAccepted)
        {
            return bAccepted ? acceptState | AcceptState.ContentAccepted : acceptState & ~AcceptState.ContentAccepted;
        }
    }
}
