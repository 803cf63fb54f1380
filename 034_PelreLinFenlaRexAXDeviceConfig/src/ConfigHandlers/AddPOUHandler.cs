/*
 * Makes sure that a named POU is attached to a bus-cycle task and also exists as a program object
 * in the application. Validate looks up the device's bus task and reports each requested POU name
 * that is missing from that task's POU list, using the operation's severity. Process finds the
 * task through a connector's driver info instead. It adds the POU entry to the task if it is
 * missing, saves the task, then creates a PROGRAM object under the task node's grandparent unless
 * a child there already has that name. Both paths match POU names through FindPou, ignoring case.
 */
using PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using System;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.TaskConfig;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia.VarDeclObject;

using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;

namespace PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers
{
    [TypeGuid("{12514AB7-66E6-451D-ACFC-95202BBBA058}")]
    class AddPOUHandler : IDeviceConfigHandler
    {
        private static readonly Guid GUID_POU_OBJECT = new Guid("{6F9DAC99-8DE1-4efc-8465-68AC443B7D08}");
        /// <summary>
        /// Fallback implementation factory, used when OptionsHelper.ImplementationObjectFactory is
        /// Guid.Empty.
        /// </summary>
        private static readonly Guid GUID_LDIMPLEMENTATION_OBJECT_FACTORY = new Guid("{29148BEB-8DD2-4bb8-8B77-AB9FE196C1BA}");
        
        public string OperationType
        {
            get
            {
                return "AddPOU";
            }
        }

        public void Validate(IDeviceObject16 deviceObject, IConfigOperation op, IValidationResult result)
        {
            try
            {
                int projectHandle = APEnvironment.PSHelper.GetCurrentProjectHandle();
                // check task type
                long cycleTime = 0;
                // The task comes from the device's bus task; the cycle time it returns is not used
                // here.
                Guid taskGuid = deviceObject.GetBusTask(out cycleTime);
                IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, taskGuid);
                // Messages come only when the bus task is a task object; any other object type
                // ends Validate with no message, as does an exception thrown anywhere in the
                // block.
                if (typeof(ITaskObject).IsAssignableFrom(mo.ObjectType))
                {
                    foreach (IConfigParamSet pset in op.ParamSetList)
                    {
                        string pouName = pset.GetValue(DeviceConfigDataBase.PARAM_NAME);
                        ITaskObject taskObj = APEnvironment.PSHelper.FindNode(taskGuid, projectHandle).GetObject(false) as ITaskObject;
                        // A request for "main" matches a task POU named "Main", so no message is
                        // added for it.
                        if (!FindPou(taskObj, pouName))
                        {
                            string strMessage = string.Format(Resource.ERROR_MSG_MISSING_POU, pouName, taskObj.Name);
                            (APEnvironment.ValidationHelper as IValidationHelper).AddMessage(
                                result, (Severity)op.ValidationSeverity,
                                strMessage, taskGuid);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        private bool FindPou(ITaskObject taskObj, string name)
        {
            // Each entry is cast to IPouObject, and the first name equal to the request, ignoring
            // case, returns true; an empty POU list gives false.
            foreach (object pou in taskObj.POUs)
            {
                if (string.Compare(((IPouObject)pou).Name, name, StringComparison.OrdinalIgnoreCase) == 0)
                    return true;
            }
            return false;
        }
        
        private IPSNode GetTaskNode(int projectHandle, IDeviceObject16 deviceObject, int connectorId)
        {
            IConnector2 conn = APEnvironment.DeviceObjectHelper.GetConnector(deviceObject, connectorId) as IConnector2;
            // Returns null when the connector is not an IConnector2 or has no driver info, and
            // Process then skips that parameter set.
            if (conn == null || conn.DriverInfo == null)
                return null;
            string name = conn.DriverInfo.BusCycleTask;
            IPSNode deviceObjNode = APEnvironment.PSHelper.FindNode(deviceObject.MetaObject.ObjectGuid, projectHandle);
            IPSNode ctrlNode = APEnvironment.PSHelper.GetControllerNode(deviceObjNode);
            // The task is looked up under the device's controller node by the driver's bus-cycle
            // task name, limited to the SynExtTask kind.
            return ConfigHelper.GetTaskNode(ctrlNode, name, (int)KindOfTask.SynExtTask);
        }
        
        public void Process(int projectHandle, IDeviceObject16 deviceObject, IConfigOperation op)
        {
            foreach (IConfigParamSet pset in op.ParamSetList)
            {
                // Convert.ToInt32 turns a null id into 0 and throws on other non-numeric text.
                int connId = Convert.ToInt32(pset.GetValue(DeviceConfigDataBase.PARAM_CONN_ID));
                IPSNode node = GetTaskNode(projectHandle, deviceObject, connId);
                if (node != null)
                {
                    string pouName = pset.GetValue(DeviceConfigDataBase.PARAM_NAME);
                    ITaskObject taskObj = node.GetObject() as ITaskObject;
                    if (!FindPou(taskObj, pouName))
                        taskObj.POUs.Add(taskObj.CreatePOU(pouName));
                    // The task is saved even when the POU was already in its list.
                    APEnvironment.ObjectMgr.SetObject(taskObj.MetaObject, true);

                    // The application node is the task node's grandparent; a child there with the
                    // POU's name, of any object type, counts as existing and no object is created.
                    IPSNode appNode = node.ParentNode.ParentNode;
                    if (!appNode.GetNodes().Any(node1 => string.Compare(node1.GetName(false), pouName, StringComparison.OrdinalIgnoreCase) == 0))
                    {
                        IPOUObject pou = ComponentManager.Singleton.CreateInstance<IPOUObject>(GUID_POU_OBJECT);
                        Guid guid = OptionsHelper.ImplementationObjectFactory;
                        if (guid == Guid.Empty)
                            guid = GUID_LDIMPLEMENTATION_OBJECT_FACTORY;
                        IImplementationObject implementationObj = ComponentManager.Singleton.CreateInstance<IImplementationObjectFactory>(guid).Create();
                        pou.Implementation = implementationObj;
                        // Only a text-based declaration gets the default header; for pouName
                        // "Main" it becomes PROGRAM Main, VAR and END_VAR on three lines.
                        if (pou.Interface is ITextVarDeclObject)
                        {
                            (pou.Interface as ITextVarDeclObject).TextDocument.Text = string.Format("PROGRAM {0}\nVAR\nEND_VAR", pouName);
                        }
                        // The POU is added under the application node with a fresh GUID and the
                        // POU name as its object name.
                        APEnvironment.ObjectMgr.AddObject(projectHandle, appNode.ObjectGuid, Guid.NewGuid(), pou, pouName, -1);
                    }
                }
            }
        }
    }
}
