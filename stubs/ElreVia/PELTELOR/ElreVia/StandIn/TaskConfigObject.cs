// Stand-in of the host (IDE core) type TaskConfigObject: a plain replacement so the parts compile and run; not the real host.
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TaskConfig;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's task configuration of an application (created by its type guid): its tasks are the objects below
    /// it (see TaskConfigTasks). The stand-in has no target's task rules, so it has no task checker (null: every
    /// name passes).
    /// </summary>
    [TypeGuid("{AE1DE277-A207-4a28-9EFB-456C06BD52F3}")]
    public class TaskConfigObject : GenericObject2, ITaskConfigObject
    {
        public IMetaObject MetaObject { get; set; }

        public ITaskChecker Checker
        {
            get { return null; }
        }
    }
}
