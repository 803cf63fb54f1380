// Stand-in of the host (IDE core) type ICodeObjectPositions: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
    /// <summary>Where the parts of one safety code object are (implemented by part 222).</summary>
    public interface ICodeObjectPositions
    {
        void SetData(int handleContainingProject, Guid guidContainingObject, long posSafetyProperties, long posDeclpart, long posImplpart,
            long[] declarationtablePositions, IDictionary<long, long> callcodePositions);
    }
}
