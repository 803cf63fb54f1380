/*
 * Changes each task under a device's controller to a kind that its task configuration supports.
 * Process collects the controller's task nodes and checks them one by one. The supported kinds
 * come from the target task info and from the external events of the task's parent configuration.
 * The slave kind is added when that configuration has parent tasks. A task whose kind is not in
 * the list is switched to the first supported kind. Validate throws NotSupportedException, so this
 * operation is only processed.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using System;
using System.Linq;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.TaskConfig;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    [TypeGuid("{D9C2916A-16BE-4E55-8FF5-274385AFBBFF}")]
    class CheckTaskTypesHandler : IDeviceConfigHandler
    {
        public string OperationType
        {
            get { return "CheckTaskTypes"; }
        }

        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
            throw new NotSupportedException();
        }

        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            IPSNode node = this.GetControllerNode(deviceObject.MetaObject.ObjectGuid, projectHandle);
            // The child task nodes are copied into a list before any task is changed.
            List<IPSNode> taskNodes = APEnvironment.PSHelper.GetAllChildren<ITaskObject>(-1, node.ObjectGuid).ToList();
            foreach (IPSNode taskNode in taskNodes)
            {
                this.CheckTaskTypes(taskNode);
            }
        }

        private void CheckTaskTypes(IPSNode taskNode)
        {
            // A null node or a non-task object returns before the try, so the finally block below
            // never sees a null task.
            ITaskObject taskObj = taskNode?.GetObject() as ITaskObject;
            if (taskObj == null)
                return;

            bool bSetObject = false;
            try
            {
                ITaskConfigObject6 cfgObj = this.GetTaskConfigObjectToRead(taskNode.ProjectHandle, taskObj);
                if (cfgObj == null)
                    return;
                List<KindOfTask> supportedTaskKindOf = this.GetSupportTaskTypes(cfgObj, cfgObj.GetITargetTaskInfo());
                // An empty list leaves the kind as it is. For example, a target that supports only
                // events and freewheeling gives [ExtEventTask, IdleTask], so a NormalTask becomes
                // ExtEventTask.
                if (supportedTaskKindOf.Count > 0 && supportedTaskKindOf.IndexOf(taskObj.KindOf) == -1)
                {
                    taskObj.KindOf = supportedTaskKindOf[0];
                    bSetObject = true;
                }
            }
            finally 
            {
                // Runs on every path after the task was obtained, including the early return when
                // no configuration is found, and asks for a save only when the kind changed.
                SystemInstances.ObjectMgr.SetObject(taskObj.MetaObject, bSetObject);
            }
        }

        private List<KindOfTask> GetSupportTaskTypes(ITaskConfigObject6 taskConfigObj, ITargetTaskInfo targetTaskInfo)
        {
            List<KindOfTask> supportTaskTypes = this.GetConfigTaskTypes(taskConfigObj, targetTaskInfo);
            if (taskConfigObj.ParentTasks.Count > 0)
                supportTaskTypes.Add(KindOfTask.SlaveTask);
            return supportTaskTypes;
        }

        #region Common Functions
        private List<KindOfTask> GetConfigTaskTypes(ITaskConfigObject3 taskConfigObj, ITargetTaskInfo targetTaskInfo)
        {
            List<KindOfTask> supportTaskTypes = new List<KindOfTask>();
            // Without target task info no kind is listed, so the task's kind is left unchanged.
            if (targetTaskInfo == null)
                return supportTaskTypes;

            List<string> externalEvents = taskConfigObj?.ExternalEvents;
            if (targetTaskInfo.SupportInterval)
                supportTaskTypes.Add(KindOfTask.NormalTask);
            if (targetTaskInfo.SupportEvent)
                supportTaskTypes.Add(KindOfTask.ExtEventTask);
            // SynExtTask is allowed either by the target or by at least one configured external
            // event; a null configuration counts as having no events.
            if (targetTaskInfo.SupportExternal || externalEvents != null && 0 < externalEvents.Count)
                supportTaskTypes.Add(KindOfTask.SynExtTask);
            if (targetTaskInfo.SupportFreewheeling)
                supportTaskTypes.Add(KindOfTask.IdleTask);
            if (targetTaskInfo.SupportStatus)
                supportTaskTypes.Add(KindOfTask.StatusTask);
            return supportTaskTypes;
        }

        protected IPSNode GetControllerNode(Guid objGuid, int projectHandle)
        {
            IPSNode node = APEnvironment.PSHelper.FindNode(objGuid, projectHandle);
            return APEnvironment.PSHelper.GetControllerNode(node);
        }

        internal ITaskConfigObject6 GetTaskConfigObjectToRead(int projectHandle, ITaskObject taskObj)
        {
            if (taskObj == null)
                return (ITaskConfigObject6)null;
            // The configuration is read from the task's parent object; null is returned when that
            // object is not found or is not an ITaskConfigObject6.
            Guid parentObjectGuid = taskObj.MetaObject.ParentObjectGuid;
            IMetaObject metaObjectToRead = APEnvironment.ObjectMgr.GetObjectToRead(projectHandle, parentObjectGuid);
            if (metaObjectToRead == null)
                return (ITaskConfigObject6)null;
            return metaObjectToRead.Object as ITaskConfigObject6;
        }
        #endregion
    }
}
