// Stand-in of the host (IDE core) type IApplicationPositions: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.SafetyChecker.CodeChecker
{
    /// <summary>Where the objects of a safety application are, for the code checker's messages (implemented by part 222).</summary>
    public interface IApplicationPositions
    {
        void SetData(int handleApplicationProject, Guid guidApplication, IList<ICodeObjectPositions> objectPositions);
    }
}
