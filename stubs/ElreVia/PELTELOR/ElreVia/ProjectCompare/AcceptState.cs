// Stand-in of the host (IDE core) type AcceptState: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>Whether a difference has been taken over.</summary>
    public enum AcceptState
    {
        Undecided,
        Accepted
    }
}
