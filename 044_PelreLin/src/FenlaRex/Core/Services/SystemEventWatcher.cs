/*
 * Tracks the primary project's lifecycle and turns engine and object-manager notifications into
 * the application's own named events, validation checks and device-configuration updates. The
 * constructor registers ten event publishers and Dispose removes them.
 * OnAllSystemInstancesAvailable calls AttachToObjectManager and AttachToEngine and subscribes to
 * undo and redo, so it has to run after those system instances exist. The private ProjectState
 * value is moved along by the loading, switching, saving, load-finished and closing handlers, and
 * it decides which of them initialize the device manager, raise events or clear undo history.
 * Adding, removing, moving and drag-and-drop of project-tree nodes are checked by validators and
 * cancelled or refused when one fails.
 */
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.UndoManager;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.CommonUtilities.Utility;
using PelreLin.FenlaRex.ControlLib;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Exception;
using PelreLin.FenlaRex.Core.OptionSetting;
using PelreLin.FenlaRex.Core.Resources;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace PelreLin.FenlaRex.Core.Services
{
    [SystemInterface("PelreLin.FenlaRex.Core.Services.SystemEventWatcher")]
    [TypeGuid("{64030C47-C684-4A7F-A40A-0618A31DCFE9}")]
    public partial class SystemEventWatcher : ISystemInstanceRequiresInitialization, IEventSource, IDisposable
    {
        /// <summary>
        /// Lifecycle of the primary project. It normally moves None, then Loading, then Loaded,
        /// then Open, then Closing, then back to None. Creating is set only by OnProjectCreating,
        /// and after it the first branch of OnProjectLoaded no longer applies because that branch
        /// requires None.
        /// </summary>
        private enum ProjectState
        {
            None,
            Creating,
            Loading,
            Loaded,
            Open,
            Closing
        }

        /// <summary>
        /// Shared by every lifecycle handler below. Each handler's test against this value decides
        /// whether it runs device-manager initialization, raises its event, or restores auto-save.
        /// </summary>
        private ProjectState _projectState;
        /// <summary>
        /// Null means no auto-save value is waiting to be restored. OnProjectLoaded stores the
        /// user's setting here before it turns auto-save off for the duration of a load.
        /// </summary>
        private bool? _autoSave;

        /// <summary>Puts back the auto-save setting saved in OnProjectLoaded, if one is pending.</summary>
        private void RestoreAutoSave()
        {
            // Only acts while a value is pending. Clearing the field afterwards makes later calls
            // do nothing, because three paths can reach this method: a failed device
            // initialization, a close during loading, and the finally block of load-finished.
            if (_autoSave != null)
            {
                LoadSaveOptionsHelper.AutoSave = _autoSave.Value;
                _autoSave = null;
            }
        }

        /// <summary>
        /// Set by the first save that happens while the state is Loaded. It is consumed once by
        /// OnProjectLoadFinished and cleared by OnProjectClosed.
        /// </summary>
        private bool _checkSoftMotionVersion;
        /// <summary>
        /// Makes Dispose idempotent, so the publishers are revoked only once.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Publishers are registered at construction time, so the ten event names exist before any
        /// handler raises them.
        /// </summary>
        public SystemEventWatcher()
        {
            PublishEvents();
        }

        /// <summary>
        /// Any subscription made here stays in place until the process ends. Dispose only revokes
        /// the publishers.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            AttachToObjectManager();
            AttachToEngine();
            ProjectTreeUndoMgr.AfterUndo += ProjectTreeUndoManager_AfterUndo;
            ProjectTreeUndoMgr.AfterRedo += ProjectTreeUndoManager_AfterRedo;
        }

        /// <summary>
        /// Each name is bound to a publisher typed to the argument class its RaiseEvent call
        /// passes. RevokeEvents must list the same ten names.
        /// </summary>
        public void PublishEvents()
        {
            EventMgr.AddEventPublisher(EventNameConstants.PROJTREE_PRIM_PROJ_SWITCHED_EVENT_NAME,
                new EventPublisher<ProjectSwitchedEventArgs>(this));
            EventMgr.AddEventPublisher(EventNameConstants.PROJTREE_PS_TRANSACTION_COMPLETED_EVENT_NAME,
                new EventPublisher<PSChangedEventArgs>(this));
            EventMgr.AddEventPublisher(EventNameConstants.PROJTREE_PS_TRANSACTION_QUERY_ROLLBACK_EVENT_NAME,
                new EventPublisher<PSQueryRollbackEventArgs>(this));
            EventMgr.AddEventPublisher(EventNameConstants.PROJECT_CREATING_EVENT_NAME,
                new EventPublisher<ProjectCreatingEventArgs>(this));
            EventMgr.AddEventPublisher(EventNameConstants.PROJECT_LOADING_EVENT_NAME,
                new EventPublisher<ProjectLoadingEventArgs>(this));
            EventMgr.AddEventPublisher(EventNameConstants.PROJECT_LOADED_EVENT_NAME,
                new EventPublisher<PrimaryProjectLoadedEventArgs>(this));
            EventMgr.AddEventPublisher(EventNameConstants.PROJECT_CLOSED_EVENT_NAME,
                new EventPublisher<ProjectClosedEventArgs>(this));
            EventMgr.AddEventPublisher(EventNameConstants.SOLUTION_PACK_PROJECT_LOADING_EVENT_NAME,
                new EventPublisher<ProjectLoadingEventArgs>(this));
            EventMgr.AddEventPublisher(EventNameConstants.PROJECT_LOAD_FINISHED_EVENT_NAME,
                new EventPublisher<ProjectLoadFinishedEventArgs>(this));
            EventMgr.AddEventPublisher(EventNameConstants.PROJECT_LOAD_FINISHED_POST_EVENT_NAME,
                new EventPublisher<ProjectLoadFinishedEventArgs>(this));
        }

        /// <summary>
        /// Called from Dispose(true) and mirrors PublishEvents name for name. A name added there
        /// must be removed here as well.
        /// </summary>
        public void RevokeEvents()
        {
            EventMgr.RemoveEventPublisher(EventNameConstants.PROJTREE_PRIM_PROJ_SWITCHED_EVENT_NAME);
            EventMgr.RemoveEventPublisher(EventNameConstants.PROJTREE_PS_TRANSACTION_COMPLETED_EVENT_NAME);
            EventMgr.RemoveEventPublisher(EventNameConstants.PROJTREE_PS_TRANSACTION_QUERY_ROLLBACK_EVENT_NAME);
            EventMgr.RemoveEventPublisher(EventNameConstants.PROJECT_CREATING_EVENT_NAME);
            EventMgr.RemoveEventPublisher(EventNameConstants.PROJECT_LOADING_EVENT_NAME);
            EventMgr.RemoveEventPublisher(EventNameConstants.PROJECT_LOADED_EVENT_NAME);
            EventMgr.RemoveEventPublisher(EventNameConstants.PROJECT_CLOSED_EVENT_NAME);
            EventMgr.RemoveEventPublisher(EventNameConstants.SOLUTION_PACK_PROJECT_LOADING_EVENT_NAME);
            EventMgr.RemoveEventPublisher(EventNameConstants.PROJECT_LOAD_FINISHED_EVENT_NAME);
            EventMgr.RemoveEventPublisher(EventNameConstants.PROJECT_LOAD_FINISHED_POST_EVENT_NAME);
        }

        /// <summary>
        /// After a redo, each replayed action recomputes its station id, so restored configuration
        /// matches the current tree. The undo handler below does the same thing.
        /// </summary>
        private void ProjectTreeUndoManager_AfterRedo(object sender, UndoRedoEventArgs e)
        {
            foreach (IEditorConfigAction item in e.ActionList)
            {
                item.UpdateStationId();
            }
        }

        private void ProjectTreeUndoManager_AfterUndo(object sender, UndoRedoEventArgs e)
        {
            foreach (IEditorConfigAction item in e.ActionList)
            {
                item.UpdateStationId();
            }
        }

        /// <summary>
        /// Virtual so a derived class can supply a different event manager. The base version
        /// returns the process-wide singleton on each access. The other service properties follow
        /// the same pattern.
        /// </summary>
        protected virtual IEventManager EventMgr
        {
            get
            {
                return EventManager.Instance;
            }
        }

        public EventCategory Category
        {
            get
            {
                return EventCategory.System;
            }
        }

        protected virtual IValidatorFactory ValidatorFactory
        {
            get
            {
                return APEnvironment.ValidatorFactory;
            }
        }

        protected virtual IObjectManager8 ObjectMgr
        {
            get
            {
                return APEnvironment.ObjectMgr;
            }
        }

        protected virtual IDiaDeviceManager3 DeviceMgr
        {
            get
            {
                return APEnvironment.DeviceMgr;
            }
        }

        protected virtual IProjectTreeUndoManager ProjectTreeUndoMgr
        {
            get
            {
                return APEnvironment.UndoMgr;
            }
        }

        private static IConfigurationManager2 ConfigurationManager
        {
            get
            {
                return APEnvironment.ConfigurationManager;
            }
        }

        /// <summary>
        /// Standard dispose pattern. Only the disposing path touches managed state, which is the
        /// event publishers. A second call returns early.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed)
            {
                return;
            }

            if (disposing)
            {
                RevokeEvents();
            }

            disposed = true;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region PrimaryProjectSwitched

        /// <summary>
        /// Resolves a handle through a private object-manager method. An invalid handle gives null
        /// instead of throwing. Any other exception still propagates.
        /// </summary>
        private object GetProject(int projectHandle)
        {
            try
            {
                return Reflection.InvokePrivateMethod(APEnvironment.ObjectMgr, "GetProject", projectHandle);
            }
            catch (InvalidProjectHandleException)
            {
            }
            return null;
        }

        /// <summary>
        /// The private GetProfile takes two out parameters. The code reads them back from the args
        /// array after the call: slot 0 becomes the Profile (null if it is not one) and slot 1
        /// becomes the name.
        /// </summary>
        private bool GetProfile(object project, out Profile profile, out string profileName)
        {
            var args = new object[2];
            var ret = (bool) Reflection.InvokePrivateMethod(project, "GetProfile", args);
            profile = args[0] as Profile;
            profileName = args[1] as string;
            return ret;
        }

        /// <summary>
        /// Runs twice per primary load. The first call, in state None with a resolvable project,
        /// switches auto-save off and raises PROJECT_LOADED with the profile. A second call in
        /// state Loading, once the engine has a primary project, initializes the device manager. If
        /// OnPrimaryProjectSwitched has already set Loaded, the second branch is skipped, so
        /// initialization happens only once.
        /// </summary>
        private void OnProjectLoaded(object sender, ProjectLoadedEventArgs e)
        {
            var project = GetProject(e.ProjectHandle);
            if (_projectState == ProjectState.None && project != null)
            {
                _projectState = ProjectState.Loading;

                // Save the setting before disabling it. RestoreAutoSave later puts this value
                // back, so auto-save stays off until loading ends or fails.
                _autoSave = LoadSaveOptionsHelper.AutoSave;
                LoadSaveOptionsHelper.AutoSave = false;

                // The boolean result is ignored. A failed lookup can still leave the profile and
                // name null for the event arguments.
                GetProfile(project, out var profile, out string profileName);

                var primaryProjectLoadedEventArgs =
                    new PrimaryProjectLoadedEventArgs(e.ProjectHandle, profile, profileName);
                EventMgr.RaiseEvent(EventNameConstants.PROJECT_LOADED_EVENT_NAME, this, primaryProjectLoadedEventArgs);
            }
            else if (_projectState == ProjectState.Loading &&
                     APEnvironment.Engine.Projects.PrimaryProject != null)
            {
                _projectState = ProjectState.Loaded;
                try
                {
                    // Loads the stored configuration and hands it to the device manager before any
                    // device handlers depend on it.
                    DeviceMgr.Initialize(ConfigurationManager.LoadConfiguration());
                }
                catch (Exception)
                {
                    // Rolls the state back to None and restores auto-save before rethrowing. This
                    // lets the next load start from the first branch again.
                    _projectState = ProjectState.None;
                    RestoreAutoSave();
                    throw;
                }
            }
        }

        /// <summary>
        /// Keeps a controller's hardware configuration in step when a fieldbus master device is
        /// deleted. The network is removed by the deleted object's name. The root controller is
        /// found from the parent guid, since the removed object is gone. Removals during undo are
        /// skipped.
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            if (APEnvironment.UndoMgr.IsInUndo)
            {
                return;
            }

            // The adapter lookup has simulation disabled. It succeeds only for devices whose
            // adapter property is a master of a fieldbus type the hardware supports.
            if (e.MetaObject.Object is IDeviceObject)
            {
                var io = e.MetaObject.Object as IDeviceObject5;
                IDiaFieldbusAdapterProperty prop;
                if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(io.DeviceIdentificationNoSimulation, false, out prop) &&
                    prop.NodeRole == FieldbusNodeRole.Master &&
                    APEnvironment.FieldbusHelper.IsHWSupportedFieldbusType(prop.FieldbusType))
                {
                    var guid = ProjectStructureHelper.Instance.GetRootControllerGuid(
                        e.MetaObject.ParentObjectGuid, e.MetaObject.ProjectHandle);
                    var config = ConfigHelper.Instance.GetHWConfigEditor(guid);
                    config?.RemoveNetwork(e.MetaObject.Name);
                }
            }
        }

        /// <summary>
        /// Counterpart of OnObjectRemoved. When a hardware-supported fieldbus master is added
        /// outside undo and redo, the root controller's hardware-configuration editor gets a
        /// network named after the new node, with its fieldbus type. If there is no editor, nothing
        /// happens.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            if (APEnvironment.UndoMgr.IsInUndo || APEnvironment.UndoMgr.IsInRedo)
            {
                return;
            }

            var io = DeviceObjectHelper.Instance.GetDeviceObject(e.ObjectGuid) as IDeviceObject5;
            if (io != null)
            {
                IDiaFieldbusAdapterProperty prop;
                if (APEnvironment.DiaDeviceRepo.GetAdapterProperty(io.DeviceIdentificationNoSimulation, false, out prop) &&
                    prop.NodeRole == FieldbusNodeRole.Master && 
                    APEnvironment.FieldbusHelper.IsHWSupportedFieldbusType(prop.FieldbusType))
                {
                    var guid = ProjectStructureHelper.Instance.GetRootControllerGuid(
                        e.ObjectGuid, e.ProjectHandle);
                    var config = ConfigHelper.Instance.GetHWConfigEditor(guid);
                    config?.AddNetwork(
                        ProjectStructureHelper.Instance.GetNodeName(e.ProjectHandle, e.ObjectGuid), prop.FieldbusType);
                }
            }
        }

        /// <summary>
        /// Decides the drag-drop effect for project-tree nodes. The drop is refused if the
        /// destination or source is a config object, if the data holds more than one object, if no
        /// drop target is found, or if OnBeforeMoving fails.
        /// </summary>
        private void OnNodeDragDrop(object sender, SVNodesDragDropEventArgs e)
        {
            // If the destination no longer exists, only a Move is cancelled. Any other effect is
            // left as it is.
            if (!APEnvironment.ObjectMgr.ExistsObject(e.ProjectHandle, e.DestinationGuid))
            {
                if (e.Effects == DragDropEffects.Move)
                {
                    e.Effects = DragDropEffects.None;
                }

                return;
            }

            var destinationStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.DestinationGuid);
            if (typeof(IDeltaConfigObject).IsAssignableFrom(destinationStub.ObjectType))
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            var dragData = GetNavigatorDragData(e.DataObject);
            // Only single-node drags are allowed. Unreadable drag data is refused as well.
            if (dragData == null || dragData.ObjectGuids.Length > 1)
            {
                e.Effects = DragDropEffects.None;
                return;
            }

            // If the dragged object is not in this project, the effect is left unchanged.
            if (APEnvironment.ObjectMgr.ExistsObject(e.ProjectHandle, dragData.ObjectGuids[0]))
            {
                var nodeGuid = dragData.ObjectGuids[0];
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, nodeGuid);
                if (typeof(IDeltaConfigObject).IsAssignableFrom(stub.ObjectType))
                {
                    e.Effects = DragDropEffects.None;
                    return;
                }

                var targetNode = GetDropTargetNode(e.ProjectHandle, nodeGuid, e.DestinationGuid);
                if (targetNode == null)
                {
                    e.Effects = DragDropEffects.None;
                    return;
                }

                var srcNode = ProjectStructureHelper.Instance.FindNode(nodeGuid, e.ProjectHandle);
                // OnBeforeMoving also shows every validation message, so a refused drop reports
                // its reason to the user.
                if (!OnBeforeMoving(srcNode, targetNode))
                {
                    e.Effects = DragDropEffects.None;
                }
            }
        }

        /// <summary>
        /// Picks the node that would become the new parent. It returns null if either node is
        /// missing or if both are top-level nodes. If the source cannot plug into the target's
        /// parent connectors, the target's own parent is returned, so dropping a device onto an
        /// incompatible sibling places it beside that sibling instead of inside it.
        /// </summary>
        private IPSNode GetDropTargetNode(int projectHandle, Guid srcNodeGuid, Guid targetNodeGuid)
        {
            var srcNode = ProjectStructureHelper.Instance.FindNode(srcNodeGuid, projectHandle);
            if (srcNode == null)
            {
                return null;
            }

            var targetNode = ProjectStructureHelper.Instance.FindNode(targetNodeGuid, projectHandle);
            if (targetNode == null)
            {
                return null;
            }

            var srcLevel = srcNode.GetLevel();
            var targetLevel = targetNode.GetLevel();
            if (srcLevel == 0 && targetLevel == 0)
            {
                return null;
            }

            if (!IsAcceptableChild(srcNode, targetNode))
            {
                return targetNode.ParentNode;
            }

            return targetNode;
        }

        /// <summary>
        /// True when any child connector of the source shares an Interface value with any parent
        /// connector of the destination. An empty list on either side gives false.
        /// </summary>
        private bool IsAcceptableChild(IPSNode srcNode, IPSNode destNode)
        {
            var srcConnections = GetConnectors(srcNode, ConnectorRole.Child);
            var destConnList = GetConnectors(destNode, ConnectorRole.Parent);
            return srcConnections.Any(srcConn => destConnList.Any(destConn => destConn.Interface == srcConn.Interface));
        }

        /// <summary>
        /// Devices contribute every connector with the requested role. An explicit connector object
        /// contributes itself if its role matches. Other objects, or a null node, give an empty
        /// list.
        /// </summary>
        private IEnumerable<IConnector> GetConnectors(IPSNode psNode, ConnectorRole role)
        {
            var result = new List<IConnector>();
            var obj = psNode?.GetObject(false);
            if (obj == null)
            {
                return result;
            }

            if (obj is IDeviceObject deviceObj)
            {
                foreach (IConnector connector in deviceObj.Connectors)
                {
                    if (connector.ConnectorRole == role)
                    {
                        result.Add(connector);
                    }
                }

                return result;
            }

            if (obj is IExplicitConnector explicitConnector)
            {
                if (explicitConnector.ConnectorRole == role)
                {
                    result.Add(explicitConnector);
                }

                return result;
            }

            return result;
        }

        /// <summary>
        /// Reads the navigator's "NavigatorDragData" clipboard format as bytes and deserializes it
        /// with an archive reader created from a fixed component guid. The result is null if the
        /// format is absent or the loaded object is not INavigatorDragData.
        /// </summary>
        private INavigatorDragData GetNavigatorDragData(IDataObject dataObject)
        {
            if (dataObject == null)
            {
                return null;
            }

            byte[] buffer = dataObject.GetData("NavigatorDragData") as byte[];
            if (buffer == null)
            {
                return null;
            }
#pragma warning disable CA1416
            using (var stream = new PELTELOR.ElreVia.Utilities.ChunkedMemoryStream(buffer))
            {
                var reader =
                    ComponentManager.Singleton.CreateInstance<IArchiveReader>(new Guid("{FC219EFA-AD09-425e-9F61-DD7D291245D0}"));
                reader.Initialize(stream);
                return reader.Load() as INavigatorDragData;
            }
#pragma warning restore CA1416
        }

        /// <summary>
        /// Non-device objects always pass. For devices, each before-add validator registered for
        /// the device identification runs in order, and the first failure stops the loop with its
        /// messages left in result. An empty validator list passes.
        /// </summary>
        private bool ValidateObjectAdding(IObject obj, IPSNode parentNode, IValidationResult result)
        {
            var io = obj as IDeviceObject5;
            if (io == null)
            {
                return true;
            }

            var validators = ValidatorFactory.GetValidators(io.DeviceIdentificationNoSimulation);
            foreach (var validator in validators)
            {
                var v = validator as IBeforeAddValidator;
                if (v != null && !v.ValidateBeforeAdd(io, parentNode, result))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Cancellation hook for additions. It does nothing for plain argument types, while the
        /// undo manager is executing, during a paste command, or when the parent node cannot be
        /// found. In all of those cases the add goes ahead.
        /// </summary>
        public void OnObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            var addingArgs = e as ObjectAddingEventArgs4;
            if (addingArgs == null || ProjectTreeUndoMgr.IsInExecute || ProjectTreeUndoMgr.IsCommandAction(EditActionType.NodePaste))
            {
                return;
            }

            var parentNode =
                ProjectStructureHelper.Instance.FindNode(addingArgs.ParentObjectGuid, e.ProjectHandle);
            if (parentNode == null)
            {
                return;
            }

            
            var validationResult = new ValidationResult();
            if (!ValidateObjectAdding(addingArgs.Object, parentNode, validationResult))
            {
                // Uses the first validator message if there is one. Otherwise it formats the
                // FAILEDTOADD resource with the object name.
                var message = validationResult.Messages.Count > 0
                    ? validationResult.Messages[0].Text
                    : string.Format(CultureInfo.CurrentCulture, Resource.FAILEDTOADD, addingArgs.Name);
                addingArgs.Cancel(new InvalidOperationException(message));
                // Cancelling is enough for a normal add. A pasted object additionally shows the
                // message through the message service.
                if (addingArgs.PastedObject != null)
                {
                    APEnvironment.Engine.MessageService.Error(message);
                }
            }
        }

        /// <summary>
        /// Same scheme as ValidateObjectAdding, but it uses before-remove validators chosen by the
        /// node's device id. Nodes without a device id pass.
        /// </summary>
        private bool ValidateObjectRemoving(IPSNode node, IValidationResult result)
        {
            var idt = DeviceObjectHelper.Instance.GetDeviceId(node);
            if (idt == null)
            {
                return true;
            }

            var validators = ValidatorFactory.GetValidators(idt);
            foreach (var validator in validators)
            {
                var v = validator as IBeforeRemoveValidator;
                if (v != null && !v.ValidateBeforeRemove(node, result))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Mirrors OnObjectAdding for deletions. The same execute and paste skips apply. The
        /// fallback message uses FAILEDTOREMOVE with the node's full name, and no message box is
        /// shown.
        /// </summary>
        public void OnObjectRemoving(object sender, ObjectRemovingEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            if (ProjectTreeUndoMgr.IsInExecute || ProjectTreeUndoMgr.IsCommandAction(EditActionType.NodePaste))
            {
                return;
            }
            
            var node = ProjectStructureHelper.Instance.FindNode(e.ObjectGuid, e.ProjectHandle);
            if (node == null)
            {
                return;
            }

            var validationResult = new ValidationResult();
            if (!ValidateObjectRemoving(node, validationResult))
            {
                var message = validationResult.Messages.Count > 0
                    ? validationResult.Messages[0].Text
                    : string.Format(CultureInfo.CurrentCulture, Resource.FAILEDTOREMOVE, node.GetFullName());
                e.Cancel(new InvalidOperationException(message));
            }
        }

        /// <summary>
        /// Treats a move as a move check, then a removal from the old place, then an addition under
        /// the new parent, all sharing one result. The &amp;&amp; chain stops at the first failure.
        /// Every message collected so far is shown before false is returned.
        /// </summary>
        public bool OnBeforeMoving(IPSNode node, IPSNode newParentNode)
        {
            var validationResult = new ValidationResult();

            bool ret = ValidateNodeMoving(node, newParentNode, validationResult);
            ret = ret && ValidateObjectRemoving(node, validationResult);
            ret = ret && ValidateObjectAdding(node?.GetObject(false), newParentNode, validationResult);

            if (!ret)
            {
                foreach (var msg in validationResult.Messages)
                {
                    APEnvironment.Engine.MessageService.Error(msg.Text);
                }
            }
            return ret;
        }

        /// <summary>
        /// Nodes without a device id are checked by every node validator whose GetMatch for the
        /// node's object type is above Unknown. Device nodes use the validators returned for their
        /// id and node. Either way the first failing before-move validator stops the check.
        /// </summary>
        private bool ValidateNodeMoving(IPSNode node, IPSNode newParentNode, IValidationResult result)
        {
            var idt = DeviceObjectHelper.Instance.GetDeviceId(node);
            if (idt == null)
            {
                var validators = ValidatorFactory.GetValidators<INodeValidator>();
                foreach (var validator in validators)
                {
                    if (validator.GetMatch(node.ObjectType) > MatchCode.Unknown)
                    {
                        var v = validator as IBeforeMoveValidator;
                        if (v != null && !v.ValidateBeforeMove(node, newParentNode, result))
                        {
                            return false;
                        }
                    }
                }

                return true;
            }

            var validators2 = ValidatorFactory.GetValidators(idt, node);
            foreach (var validator in validators2)
            {
                var v = validator as IBeforeMoveValidator;
                if (v != null && !v.ValidateBeforeMove(node, newParentNode, result))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// After an object changes, re-syncs station ids for PowerLink slaves and for children of
        /// junction devices. Objects that are not devices, or that have no fieldbus info, are
        /// ignored.
        /// </summary>
        private void OnObjectModified(object sender, ObjectModifiedEventArgs e)
        {
            var io = APEnvironment.ObjectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as IDeviceObject;
            if (io == null)
            {
                return;
            }

            if (!APEnvironment.FieldbusHelper.GetFieldbusInfo(io, out var fieldbusType, out var nodeRole))
            {
                return;
            }

            var node = APEnvironment.PSHelper.FindNode(io.MetaObject.ObjectGuid);
            if ((fieldbusType == FBusType.PowerLink && nodeRole == FieldbusNodeRole.Slave) ||
                APEnvironment.FieldbusHelper.IsJunctionDeviceChildNode(node))
            {
                APEnvironment.StationIdParamsSync.SyncStationId(e.ObjectGuid, null);
            }
        }

        /// <summary>
        /// If there is no engine yet, no switch handler is attached, and OnPrimaryProjectSwitched
        /// will not run.
        /// </summary>
        private void AttachToEngine()
        {
            var engine = APEnvironment.Engine;
            if (engine != null)
            {
                (engine as IEngine11).Projects.PrimaryProjectSwitched += OnPrimaryProjectSwitched;
            }
        }

        /// <summary>
        /// False when there is no primary project. This lets the save, close and load-finished
        /// handlers ignore secondary projects.
        /// </summary>
        private bool IsPrimaryProject(int projectHandle)
        {
            var project = APEnvironment.Engine.Projects.PrimaryProject;
            return project != null && project.Handle == projectHandle;
        }

        /// <summary>
        /// For a new primary project, it forwards that project's structure transaction events,
        /// attaches the native undo manager, and ensures the device manager is initialized once.
        /// Any exception in the configuration step is caught and dropped. The switched event is
        /// raised even when newProject is null.
        /// </summary>
        private void OnPrimaryProjectSwitched(IProject oldProject, IProject newProject)
        {
            if (newProject != null)
            {
                var ps = ObjectMgr.GetProjectStructure(newProject.Handle) as IProjectStructure9;
                if (ps != null)
                {
                    ps.TransactionCompleted += OnProjectStructureTransactionCompleted;
                    ps.QueryRollback += OnProjectStructureQueryRollback;
                }

                ProjectTreeUndoMgr.AttachNativeUndoManager();
                try
                {
                    ConfigurationManager.CreateArchiveObject();
                    // Skipped when OnProjectLoaded has already initialized the device manager.
                    // Otherwise this covers paths, such as project creation, where that branch
                    // never ran.
                    if (_projectState != ProjectState.Loaded)
                    {
                        DeviceMgr.Initialize(ConfigurationManager.LoadConfiguration());
                        _projectState = ProjectState.Loaded;
                    }
                }
                catch (Exception ex) when (ex != null)
                {
                }
            }

            var args = new ProjectSwitchedEventArgs(oldProject, newProject);
            EventMgr.RaiseEvent(EventNameConstants.PROJTREE_PRIM_PROJ_SWITCHED_EVENT_NAME, this, args);
        }

        /// <summary>
        /// Relays the structure's transaction events under the application's own event names, so
        /// subscribers need not hook each project structure.
        /// </summary>
        private void OnProjectStructureTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            EventMgr.RaiseEvent(EventNameConstants.PROJTREE_PS_TRANSACTION_COMPLETED_EVENT_NAME, this, e);
        }

        private void OnProjectStructureQueryRollback(object sender, PSQueryRollbackEventArgs e)
        {
            EventMgr.RaiseEvent(EventNameConstants.PROJTREE_PS_TRANSACTION_QUERY_ROLLBACK_EVENT_NAME, this, e);
        }

        /// <summary>
        /// Only the primary project is handled. The storage profile and configuration are written
        /// on every save. The first save while the state is Loaded moves it to Open, arms the
        /// SoftMotion check, and empties undo history.
        /// </summary>
        private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            if (!IsPrimaryProject(e.ProjectHandle))
            {
                return;
            }

            ObjectMgr.ForceUpgradeStorageProfile(e.ProjectHandle);

            ConfigurationManager.SaveConfiguration();
            if (_projectState == ProjectState.Loaded)
            {
                _projectState = ProjectState.Open;

                _checkSoftMotionVersion = true;
                ProjectTreeUndoMgr.Clear();
            }
        }

        /// <summary>
        /// Modal windows are closed before the state changes. The native undo manager is then
        /// detached and its history cleared, so undo cannot reach a project that is going away.
        /// </summary>
        private void OnProjectClosing(object sender, ProjectClosingEventArgs e)
        {
            if (!IsPrimaryProject(e.ProjectHandle))
            {
                return;
            }

            CloseAllModalWindow();

            _projectState = ProjectState.Closing;
            ProjectTreeUndoMgr.UnattachNativeUndoManager();
            ProjectTreeUndoMgr.Clear();
        }

        /// <summary>
        /// Only acts when the command line carries the enableScriptEngineStub switch. It closes the
        /// current modal WPF window and every modal Windows Forms form that is open.
        /// </summary>
        private static void CloseAllModalWindow()
        {
            if (!APEnvironment.Engine.CommandLineManager.HasSwitch("enableScriptEngineStub"))
            {
                return;
            }

            CloseModalWpfWindow(); // this build: in a method of its own, so that WPF is loaded only when a window is closed (not under Mono)

            foreach (var form in Application.OpenForms)
            {
                var f = form as Form;
                if (f != null && f.Modal)
                {
                    f.Close();
                }
            }
        }

        // Written for this build (see CloseAllModalWindow).
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void CloseModalWpfWindow()
        {
            ModalWpfWindow.Current?.Close();
        }

        /// <summary>
        /// Closing while still Loading means the load was aborted: the state goes back to None and
        /// auto-save is restored without raising PROJECT_CLOSED. A normal close from Closing clears
        /// the configuration data and raises the event. Other states keep their value.
        /// </summary>
        private void OnProjectClosed(object sender, ProjectClosedEventArgs e)
        {
            if (_projectState == ProjectState.Loading)
            {
                _projectState = ProjectState.None;
                RestoreAutoSave();
                return;
            }
            else if (_projectState == ProjectState.Closing)
            {
                _projectState = ProjectState.None;
                ConfigurationManager.ClearConfigData();
                EventMgr.RaiseEvent(EventNameConstants.PROJECT_CLOSED_EVENT_NAME, this, e);
            }

            _checkSoftMotionVersion = false;
        }

        /// <summary>
        /// Forwarded only for the first load, when the state is None and no primary project exists
        /// yet.
        /// </summary>
        private void OnProjectLoading(object sender, ProjectLoadingEventArgs e)
        {
            if (_projectState == ProjectState.None && APEnvironment.Engine.Projects.PrimaryProject == null)
            {
                EventMgr.RaiseEvent(EventNameConstants.PROJECT_LOADING_EVENT_NAME, this, e);
            }
        }

        /// <summary>
        /// Sets Creating unconditionally, whatever the current state.
        /// </summary>
        private void OnProjectCreating(object sender, ProjectCreatingEventArgs e)
        {
            _projectState = ProjectState.Creating;
            EventMgr.RaiseEvent(EventNameConstants.PROJECT_CREATING_EVENT_NAME, this, e);
        }

        /// <summary>
        /// Builds the user-facing error from the project's file name, the version that created it,
        /// and the running product version. An empty creator version shows as UNKNOWN_VERSION in
        /// the detail text.
        /// </summary>
        private static IncompatibleProjectException CreateIncompatibleProjectException(string creatorVersion)
        {
            var primaryProject = SystemInstances.Engine.Projects.PrimaryProject;
            var message = string.Format(CultureInfo.CurrentCulture, Resource.INCOMPATIBLE_PROJECT,
                                        Path.GetFileName(primaryProject.Path),
                                        creatorVersion,
                                        ConfigurationManager.GetProductVersion());

            var detail = string.Format(CultureInfo.CurrentCulture, Resource.CLOSE_INCOMPATIBLE_PROJECT,
                                       string.IsNullOrEmpty(creatorVersion) ? Resource.UNKNOWN_VERSION : creatorVersion);

            return new IncompatibleProjectException(null, detail, message);
        }

        /// <summary>
        /// A pending SoftMotion check runs once here for any project, before the primary-project
        /// test. For the primary project the state becomes Open. An incompatible project is
        /// reported and closed without the two finish events. Otherwise PROJECT_LOAD_FINISHED and
        /// then its POST variant are raised, in that order, and undo history is cleared.
        /// </summary>
        private void OnProjectLoadFinished(object sender, ProjectLoadFinishedEventArgs e)
        {
            if (_checkSoftMotionVersion)
            {
                APEnvironment.SoftMotionChecker.CheckSoftMotionVersion();

                _checkSoftMotionVersion = false;
            }

            if (!IsPrimaryProject(e.ProjectHandle))
            {
                return;
            }

            try
            {
                _projectState = ProjectState.Open;

                try
                {
                    CheckProjectCompatibility();
                }
                catch (IncompatibleProjectException ex)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                    // Closing the project here will lead to OnProjectClosed. The early return
                    // skips the finish events, but the finally block still restores auto-save.
                    var projectHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    APEnvironment.ObjectMgr.CloseProject(projectHandle);
                    return;
                }

                EventMgr.RaiseEvent(EventNameConstants.PROJECT_LOAD_FINISHED_EVENT_NAME, this, e);
                EventMgr.RaiseEvent(EventNameConstants.PROJECT_LOAD_FINISHED_POST_EVENT_NAME, this, e);
                ProjectTreeUndoMgr.Clear();
            }
            finally
            {
                // Runs on every exit path, including incompatibility and exceptions, so auto-save
                // never stays switched off after a load completes.
                RestoreAutoSave();
            }
        }

        /// <summary>
        /// Only applies to a Dia project whose stored version is not empty. If CompareTo reports
        /// the stored version as greater than the product version, it throws
        /// IncompatibleProjectException. A malformed version string makes Version.Parse throw, and
        /// that exception is not caught by OnProjectLoadFinished.
        /// </summary>
        private static void CheckProjectCompatibility()
        {
            var projectVersion = ConfigurationManager.ConfigData.ProjectVersion;
            if (ConfigurationManager.IsDiaProject(APEnvironment.Engine.Projects.PrimaryProject) &&
                !string.IsNullOrEmpty(projectVersion))
            {
                var productVersion = ConfigurationManager.GetProductVersion();
                if (System.Version.Parse(projectVersion).CompareTo(productVersion, 2) > 0)
                {
                    throw CreateIncompatibleProjectException(projectVersion);
                }
            }
        }

        #endregion
    }
}
