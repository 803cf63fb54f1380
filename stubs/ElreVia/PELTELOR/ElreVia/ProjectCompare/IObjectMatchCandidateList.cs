// Stand-in of the host (IDE core) type IObjectMatchCandidateList: a plain replacement so the parts compile and run; not the real host.
using System;

namespace PELTELOR.ElreVia.ProjectCompare
{
    /// <summary>The objects of the other project not matched yet, by guid or by index.</summary>
    public interface IObjectMatchCandidateList<T> where T : IObjectMatchCandidate
    {
        T this[Guid guid] { get; }

        T this[int index] { get; }
    }
}
