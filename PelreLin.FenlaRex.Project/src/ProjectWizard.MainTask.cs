// Missing code of part 061 (PelreLin.FenlaRex.Project), written for this build and compiled into 061:
// the second half of the partial class ProjectWizard (the main task of the new project).
namespace PelreLin.FenlaRex.Project
{
    using System;
    using PELTELOR.ElreVia.Core.Components;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.PouObject;
    using PELTELOR.ElreVia.TaskConfig;

    internal partial class ProjectWizard
    {
        /// <summary>
        /// Adds the cyclic main task, calling PLC_PRG, to the task configuration, unless the
        /// configuration already holds a task.
        /// </summary>
        /// <param name="handle">The handle.</param>
        /// <param name="taskConfigGuid">The task configuration GUID.</param>
        private void NormalizeMainTask(int handle, Guid taskConfigGuid)
        {
            IMetaObjectStub taskConfigStub = ObjectManager.GetMetaObjectStub(handle, taskConfigGuid);
            foreach (var subObjGuid in taskConfigStub.SubObjectGuids)
            {
                if (typeof(ITaskObject).IsAssignableFrom(ObjectManager.GetMetaObjectStub(handle, subObjGuid).ObjectType))
                    return;
            }

            ITaskObject taskObject = APEnvironment.TaskObject;
            foreach (IParamInstance param in taskObject.IntervalParameters)
            {
                if (param.Name == INTERVAL_PARAMETER)
                    param.Value = DEFAULT_TASK_INTERVAL;
            }
            Guid taskGuid = ObjectManager.AddObject(handle, taskConfigGuid, Guid.NewGuid(), taskObject, MAIN_TASK, -1);

            // The call of a POU in a task is an object named after the POU.
            IObject taskCall = ComponentManager.Singleton.CreateInstance<IObject>(TaskCallObjectGuid);
            ObjectManager.AddObject(handle, taskGuid, Guid.NewGuid(), taskCall, PLC_PROGRAM, -1);
        }

        /// <summary>
        /// The interval parameter of a cyclic task
        /// </summary>
        private readonly string INTERVAL_PARAMETER = "Interval";
    }
}
