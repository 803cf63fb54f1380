/*
 * Edits high-speed IO devices in the primary project's tree. AddDevice creates a device through an
 * object factory and adds it under a built-in IO node. PlugDevice places a device into an indexed
 * slot beneath a parent device node. RemoveDevice raises a removal event for each node it removes,
 * then deletes the node from a structured view. Lookups either check the node itself and then its
 * descendants (FindTargetNode) or climb through ancestors (GetTargetNodeGuid). Once an add, plug
 * or remove reaches its guarded block, a finally clears the shared, lazily created undo manager
 * whether the edit succeeded or not.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.DiaException;
using PelreLin.FenlaRex.Core.Interface;
using PELTELOR.ElreVia.Core.Components;

namespace PelreLin.FenlaRex.HighSpeedIO
{
    /// <summary>
    /// Only the private constructor can create an instance, and the static constructor makes
    /// exactly one.
    /// </summary>
    public class ProjectTreeService
    {
        #region Singleton

        #region Private member

        /// <summary>
        /// Assigned once by the static constructor, before the first read of Instance.
        /// </summary>
        private static ProjectTreeService instance;
        /// <summary>
        /// Stays null until the UndoManager property first creates it; reused afterwards.
        /// </summary>
        private IProjectTreeUndoManager _undoMgr;

        #endregion Private member

        #region Constructor

        static ProjectTreeService()
        {
            instance = new ProjectTreeService();
        }

        private ProjectTreeService()
        {
            // The handler is attached once because the class is only ever constructed once, so
            // each transaction-completed event reaches ProjectStructureTransactionCompleted a
            // single time.
            EventMgr.AddEventHandler<PSChangedEventArgs>(EventNameConstants.PROJTREE_PS_TRANSACTION_COMPLETED_EVENT_NAME, OnProjectStructureTransactionCompleted);
        }

        #endregion Constructor

        #region External Service

        /// <summary>
        /// Gets the event mgr.
        /// </summary>
        /// <value>
        /// The event mgr.
        /// </value>
        protected virtual IEventManager EventMgr
        {
            get
            {
                // The manager is read from the environment on every access rather than cached.
                return APEnvironment.EventMgr;
            }
        }

        #endregion External Service

        #region Instance

        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        /// <value>
        /// The singleton instance.
        /// </value>
        public static ProjectTreeService Instance
        {
            get { return instance; }
        }

        #endregion Instance

        #endregion Singleton

        #region Public method

        public bool RemoveDevice(IDeviceObjectInfo deviceObjInfo)
        {
            // Delegates by the device instance GUID, so a null deviceObjInfo throws here before
            // any lookup.
            return RemoveDevice(deviceObjInfo.DeviceInstanceGuid);
        }

        public bool RemoveDevice(Guid objGuid)
        {
            // A node absent from the project structure is treated as already removed, so this
            // reports true without raising events or clearing undo.
            if (ProjectStructure.FindNode(objGuid, true) == null)
            {
                return true;
            }

            // The view is looked up by a fixed view GUID. If the view or the node is missing, the
            // method returns false and does not clear undo history.
            IStructuredView structViewFolder = APEnvironment.ObjectMgr.GetStructuredView(ProjectHandle, new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"));
            if (structViewFolder == null)
            {
                return false;
            }

            ISVNode nodeToDelete = structViewFolder.GetNode(objGuid);
            if (nodeToDelete == null)
            {
                return false;
            }

            try
            {
                // Only direct children are announced, one event each, before the parent;
                // grandchildren get no event of their own.
                if (nodeToDelete.ChildCount > 0)
                {
                    foreach (ISVNode childNode in nodeToDelete.Children)
                    {
                        EventMgr.RaiseEvent<HighSpeedIORemoveNodeEventArgs>("HighSpeedIO Device Node Removed", null,
                                                                            new HighSpeedIORemoveNodeEventArgs(childNode));
                    }
                }

                // The parent's event is raised after its children's and before Remove, so handlers
                // still see the node while it is in the view.
                EventMgr.RaiseEvent<HighSpeedIORemoveNodeEventArgs>("HighSpeedIO Device Node Removed", null,
                                                                            new HighSpeedIORemoveNodeEventArgs(nodeToDelete));
                structViewFolder.Remove(new[] { nodeToDelete });
                return true;
            }
            catch (Exception ex)
            {
                // Failures from event handlers or from Remove are shown to the user and turned
                // into false instead of propagating.
                APEnvironment.Engine.MessageService.Error(ex.Message);
                return false;
            }
            finally
            {
                // Runs on success and failure alike, so the undo history never spans this removal.
                UndoManager.Clear();
            }
        }

        public event EventHandler<PSChangedEventArgs> ProjectStructureTransactionCompleted;

        private void OnProjectStructureTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            // Skips invocation when nothing has subscribed.
            if (ProjectStructureTransactionCompleted != null)
            {
                ProjectStructureTransactionCompleted(sender, e);
            }
        }

        /// <summary>
        /// Adds the device to device tree.
        /// </summary>
        /// <param name="deviceId"></param>
        /// <param name="builtInIOGuid"></param>
        /// <returns></returns>
        /// <exception cref="PelreLin.FenlaRex.Core.DiaException.DeviceNotRegisteredException"></exception>
        public Guid AddDevice(IDeviceIdentification deviceId, Guid builtInIOGuid, string name)
        {
            // The fresh GUID is offered to AddObject, which returns the GUID actually used; that
            // returned value is the result.
            Guid newGuid = Guid.NewGuid();
            try
            {
                string[] args = GetBatchArguments(deviceId);

                //Create an IO object
                IObject deviceObj = ObjectFactory.Create(args);

                //Add io object as child device of built in IO
                newGuid = APEnvironment.ObjectMgr.AddObject(ProjectHandle, builtInIOGuid, newGuid, deviceObj, name, -1);

                //Give IO object the chance to add subnodes, from the beginning of configuration tree it is a child node like angle function node
                ObjectFactory.ObjectCreated(ProjectHandle, newGuid);
            }
            catch (Exception ex)
            {
                // A failure in argument building, creation, adding or ObjectCreated surfaces as
                // DeviceNotRegisteredException carrying the original message and inner exception;
                // the finally still clears undo.
                throw new DeviceNotRegisteredException(deviceId, null, null, ex.Message, ex);
            }
            finally
            {
                UndoManager.Clear();
            }

            return newGuid;
        }

        public IPSNode FindTargetNode(Guid parentNodeGuid, IDeviceIdentification targetDeviceId)
        {
            // The loop body runs at most once: every branch either returns or breaks. Its only job
            // is to test whether the start node itself is the target.
            IPSNode eCatNode = APEnvironment.PSHelper.FindNode(parentNodeGuid);

            while (eCatNode != null)
            {
                IDeviceObject5 device = eCatNode.GetObject(false) as IDeviceObject5;
                if (device == null)
                {
                    // A start node whose object is not an IDeviceObject5 ends the search with
                    // null, skipping the child search below.
                    return null;
                }
                IDeviceIdentification id = device.DeviceIdentificationNoSimulation;

                if (id.Type != targetDeviceId.Type || !id.Id.Equals(targetDeviceId.Id, StringComparison.OrdinalIgnoreCase))
                {
                    //for Device ({ee088da1-4d10-4166-b1f6-34d4829f3e54}:HS_ECAT), can not find target node,
                    //node is HS_ECAT(0) CONTROLLER_ECAT_COMBO, need find child node
                    break;
                }

                IModuleIdentification moduleId = id as IModuleIdentification;
                IModuleIdentification moduleIdTarget = targetDeviceId as IModuleIdentification;
                // Device type and id match at this point (id ignoring case). If neither side
                // carries a module identification, the node is the target.
                if (moduleId == null && moduleIdTarget == null)
                {
                    return eCatNode;
                }

                // One side having a module id and the other not, or both having different module
                // ids, falls through to the child search.
                if (moduleId == null || moduleIdTarget == null || !moduleId.ModuleId.Equals(moduleIdTarget.ModuleId, StringComparison.OrdinalIgnoreCase))
                {
                    //for EC5001, can not find target node
                    break;
                }
                //for DO04, can find target node
                return eCatNode;
            }

            //FindView find only search level1 Child Node, need find sub child node
            eCatNode = APEnvironment.PSHelper.FindChildNode(-1, parentNodeGuid, targetDeviceId, false);
            // Also reached when the start GUID finds no node at all.
            return eCatNode;
        }

        /// <summary>
        /// Plugs the specified device id.
        /// </summary>
        /// <param name="deviceId">The device id.</param>
        /// <param name="builtInIOGuid">The built in io GUID.</param>
        /// <param name="index">The index.</param>
        public Guid PlugDevice(IDeviceIdentification deviceId, Guid builtInIOGuid, IDeviceIdentification parentDeviceId, int index, string name)
        {
            // A missing parent is reported against parentDeviceId, while a missing slot below is
            // reported against deviceId.
            IPSNode parentNode = FindTargetNode(builtInIOGuid, parentDeviceId);

            if (parentNode == null)
            {
                throw CreateHSIOHiddenNodeMissingException(parentDeviceId);
            }

            //Get IO_Node_Slot through parent node guid and given slot index
            IPSNode slotNode = null;
            try
            {
                //Some slot is marked as hidden, so we cannot find it from project structure service
                slotNode = parentNode.GetNodes().Where(node => node.Index == index).FirstOrDefault();
            }
            catch (IndexOutOfRangeException ex)
            {

                throw new DeviceObjectNotExistException(deviceId, null, null, ex.Message, ex);
            }
            catch (NullReferenceException ex)
            {
                throw new DeviceObjectNotExistException(deviceId, null, null, ex.Message, ex);
            }

            if (slotNode == null)
            {
                throw CreateHSIOHiddenNodeMissingException(deviceId);
            }

            //Get IO_Node_Slot Object
            IDeviceObject8 slotNodeObject = slotNode.GetObject(false) as IDeviceObject8;

            //Plug device to IO_Node_Slot Object
            try
            {
                //Plug device to Slot Object
                slotNodeObject.PlugDevice(slotNode.ObjectGuid, deviceId,  APEnvironment.DeviceNameHelper.CreateUniqueIdentifier(name, parentNode.ObjectGuid));

                // The slot node's GUID is returned, not a GUID for the plugged device.
                return slotNode.ObjectGuid;
            }
            catch (Exception ex)
            {
                // If the slot's meta object is still flagged IsToModify, it is passed back to
                // ObjectMgr.SetObject before the error is rethrown.
                if (slotNodeObject != null && slotNodeObject.MetaObject.IsToModify)
                {
                    APEnvironment.ObjectMgr.SetObject(slotNodeObject.MetaObject, false, null);
                }

                throw new DeviceNotRegisteredException(deviceId, null, null, ex.Message, ex);
            }
            finally
            {
                UndoManager.Clear();
            }
        }

        /// <summary>
        /// Climbs ancestors recursively and never tests the starting node itself. Example: node C
        /// has parent B (no match) whose parent A matches; B is tested, the method recurses with B,
        /// A is tested and A's GUID is returned. Reaching the root, an unknown node or a
        /// non-IDeviceObject5 ancestor yields Guid.Empty.
        /// </summary>
        public Guid GetTargetNodeGuid(int targetType, string targetId, Guid currentNodeGuid)
        {
            Guid result = Guid.Empty;
            IPSNode currentNode = ProjectStructure.FindNode(currentNodeGuid, true);

            if (currentNode == null)
            {
                return Guid.Empty;
            }

            if (currentNode.ParentNode == null)
            {
                return Guid.Empty;
            }

            IDeviceObject5 source = currentNode.ParentNode.GetObject(false) as IDeviceObject5;
            if (source == null)
            {
                return result;
            }

            // Type must equal exactly, while the id comparison ignores case.
            if (source.DeviceIdentificationNoSimulation.Type.Equals(targetType) && source.DeviceIdentificationNoSimulation.Id.Equals(targetId, StringComparison.OrdinalIgnoreCase))
            {
                return currentNode.ParentNode.ObjectGuid;
            }

            return GetTargetNodeGuid(targetType, targetId, currentNode.ParentNode.ObjectGuid);
        }

        public bool InProjectCompare()
        {
            bool returnValue = false;

            // True when any view open in the frame is an IDiffView.
            if (APEnvironment.Engine.Frame.GetViews().Any(view => view is PELTELOR.ElreVia.ProjectCompare.IDiffView))
            {
                returnValue = true;
            }

            return returnValue;
        }

        #endregion Public method

        #region Private method

        /// <summary>
        /// Argument order is type, id, version and, for module identifications only, the module id,
        /// giving three or four entries passed straight to ObjectFactory.Create.
        /// </summary>
        private string[] GetBatchArguments(IDeviceIdentification deviceId)
        {
            string[] args;
            IModuleIdentification moduleId = deviceId as IModuleIdentification;

            if (moduleId != null)
            {
                args = new[] { moduleId.Type.ToString(), moduleId.Id, moduleId.Version, moduleId.ModuleId };
            }
            else
            {
                args = new[] { deviceId.Type.ToString(), deviceId.Id, deviceId.Version };
            }
            return args;
        }

        /// <summary>
        /// Builds the exception from resource strings with no inner exception; it is virtual so the
        /// exception can be replaced.
        /// </summary>
        protected virtual DeviceObjectNotExistException CreateHSIOHiddenNodeMissingException(IDeviceIdentification devId)
        {
            string possibleCause = Resources.POSSIBLE_CAUSE_HSIO_HIDDEN_NODE_MISSING;
            string actions = Resources.ACTIONS_HSIO_HIDDEN_NODE_MISSING;
            string errMsg = Resources.ERROR_MSG_HSIO_HIDDEN_NODE_MISSING;
            return new DeviceObjectNotExistException(devId, possibleCause, actions, errMsg, null);
        }

        #endregion Private method

        #region Protected method

        /// <summary>
        /// ProjectStructure
        /// </summary>
        protected virtual IProjectStructure ProjectStructure
        {
            // Fetched anew on each access for the current primary project handle.
            get { return APEnvironment.ObjectMgr.GetProjectStructure(ProjectHandle); }
        }

        /// <summary>
        /// ProjectHandle
        /// </summary>
        protected virtual int ProjectHandle
        {
            // Read on each access, so the primary project in effect at call time is used.
            get { return APEnvironment.Engine.Projects.PrimaryProject.Handle; }
        }

        /// <summary>
        /// ObjectFactory
        /// </summary>
        protected IObjectFactory ObjectFactory
        {
            get
            {
                if (objectFactory == null)
                {
                    // Created through the component manager on first access, then reused for later
                    // calls.
                    objectFactory = ComponentManager.Singleton.CreateInstance<IObjectFactory>(TypeGuidConstants.GUID_DEVICE_OBJECT_FACTORY);
                }

                return this.objectFactory;
            }
        }
        private IObjectFactory objectFactory;

        /// <summary>
        /// Undo manager
        /// </summary>
        protected IProjectTreeUndoManager UndoManager
        {
            get
            {
                if (_undoMgr == null)
                {
                    // The factory is created only on the first access; the 'as' cast leaves the
                    // field null if the created manager is not an IProjectTreeUndoManager.
                    _undoMgr = ComponentManager.Singleton.CreateInstance<IConfigUndoManagerFactory>(TypeGuidConstants.GUID_UNDO_MANAGER_FACTORY_TYPEGUID).CreateUndoManager() as IProjectTreeUndoManager;
                }
                return _undoMgr;
            }
        }

        protected ICommandManager12 CmdMgr
        {
            get
            {
                // Null when the engine's command manager does not implement ICommandManager12.
                return SystemInstances.Engine.CommandManager as ICommandManager12;
            }
        }

        #endregion Protected method
    }
}
