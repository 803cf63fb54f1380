// Stand-in of the host (IDE core) type ITaskConfigObject3: a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject3 : ITaskConfigObject2
    {
        /// <summary>The external events the target offers for tasks.</summary>
        List<string> ExternalEvents { get; }
    }
}
