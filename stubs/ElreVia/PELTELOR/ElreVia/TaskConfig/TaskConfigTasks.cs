// Stand-in of the host (IDE core) member ITaskConfigObject.Tasks, as an extension property (the stand-in's interface leaves it out, so that the test doubles implementing it need no change): a plain replacement so the parts compile and run; not the real host.
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskConfig
{
    /// <summary>The tasks of a task configuration: its children that are tasks, in their order.</summary>
    public static class TaskConfigTasks
    {
        extension(ITaskConfigObject config)
        {
            public IEnumerable<ITaskObject> Tasks
            {
                get
                {
                    IMetaObject metaObject = config.MetaObject;
                    if (metaObject == null)
                        return new ITaskObject[0];
                    IObjectManager objectMgr = SystemInstances.ObjectMgr;
                    return metaObject.SubObjectGuids
                        .Select(g => objectMgr.GetObjectToRead(metaObject.ProjectHandle, g).Object)
                        .OfType<ITaskObject>()
                        .ToList();
                }
            }
        }
    }
}
