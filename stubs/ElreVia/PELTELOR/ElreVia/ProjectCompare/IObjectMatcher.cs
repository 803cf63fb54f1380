// Stand-in of the host (IDE core) type IObjectMatcher: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>A plug-in that matches the objects of two compared projects by its own rules.</summary>
    public interface IObjectMatcher
    {
        /// <summary>The candidate that matches the object, or null (default).</summary>
        T FindMatchFor<T>(T candidate, IObjectMatchCandidateList<T> candidates) where T : IObjectMatchCandidate;

        /// <summary>False vetoes the matching of the two objects.</summary>
        bool IsMatchAllowed(IObjectMatchCandidate left, IObjectMatchCandidate right);
    }
}
