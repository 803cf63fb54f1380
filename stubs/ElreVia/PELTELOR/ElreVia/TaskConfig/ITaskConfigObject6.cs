// Stand-in of the host (IDE core) type ITaskConfigObject6: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.TaskConfig
{
    public interface ITaskConfigObject6 : ITaskConfigObject3
    {
        /// <summary>The tasks of the parent application that a task of this configuration can be a slave of.</summary>
        IList<Guid> ParentTasks { get; }
    }
}
