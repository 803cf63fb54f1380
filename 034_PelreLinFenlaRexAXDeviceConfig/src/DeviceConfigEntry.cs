/*
 * Connects device configuration to the host's object, device, online and event managers once all
 * system instances exist, and sends each relevant change to a new DeviceAssociationHandler
 * together with a trigger type. Paste handling spans several handlers: OnSvNodesPasting records
 * the objects being pasted in PastedObjects. OnDevicePluged then looks for a match among them for
 * slot devices and passes a built ObjectAddedEventArgs2 to OnObjectAdded. PastedObjects is cleared
 * at the next paste interception and after each project-structure transaction. Before an
 * application login, validators for the controller's device can cancel the login.
 */
using PelreLin.FenlaRex.AXDeviceConfig.ConfigData;
using PelreLin.FenlaRex.AXDeviceConfig.ConfigHandlers;
using PelreLin.FenlaRex.AXDeviceConfig.EditorWatcher;
using PelreLin.FenlaRex.AXDeviceConfig.Extensions;
using PelreLin.FenlaRex.AXDeviceConfig.ModuleConfig;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.AXDeviceConfig.UPSSetting;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using DiaGVLObject.Itf;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LibManObject;

namespace PelreLin.FenlaRex.AXDeviceConfig
{
    [SystemInterface("PelreLin.FenlaRex.AXDeviceConfig.DeviceConfigEntry")]
    [TypeGuid("{1250247B-1BF1-44B8-A4DD-05A33703F631}")]
    public partial class DeviceConfigEntry : ISystemInstanceRequiresInitialization
    {
        #region Internal Component

        /// <summary>
        /// Filled on first read of LanguageModelMgr and reused after that.
        /// </summary>
        private ILanguageModelManager _languageModelMgr;

        #endregion

        /// <summary>
        /// Holds the objects of the paste in progress; IsPastingSlotDevice searches it, and both
        /// OnSvNodesPasting and OnProjectStructureTransactionCompleted empty it.
        /// </summary>
        protected IList<IPastedObject3> PastedObjects { get; private set; } = new List<IPastedObject3>();


        #region Container Event Handling


        /// <summary>
        /// Called by the container once every system instance exists; the singletons and the
        /// handler factory are initialized before any manager or event subscription is made.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            ASFormatWatcher.Instance.Initialize();
            SystemSettings.InterfaceNameMonitor.Instance.Initialize();
            ConfigHandlerFactory.Initialize();

            AttachToObjectManager();
            AttachToDeviceManager();
            AttachToOnlineManager();
            EventMgr.AddEventHandler<DeviceUpdateEventArgs>(EventNameConstants.PROJTREE_DEVICE_UPDATED_EVENT_NAME, OnDeviceUpdated);
            EventMgr.AddEventHandler<PSChangedEventArgs>(EventNameConstants.PROJTREE_PS_TRANSACTION_COMPLETED_EVENT_NAME, OnProjectStructureTransactionCompleted);
            CommunicationLostChecker.Instance.Initialize();
            UPSMemoryLayoutCalculator.Instance.Initialize();
            EditorWatcherFactory.Instance.Initialize();
        }

        #endregion Container Event Handling


        /// <summary>
        /// Returns false when no primary project is loaded, so every handler guarded by this check
        /// ignores events in that state.
        /// </summary>
        private bool IsPrimaryProject(int projectHandle)
        {
            var primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            if (primaryProject == null)
            {
                return false;
            }
            return primaryProject.Handle == projectHandle;
        }

        #region Object Manager Event Handling

        private void AttachToObjectManager()
        {
            APEnvironment.ObjectMgr.ObjectRemoved += OnObjectRemoved;
            APEnvironment.ObjectMgr.ObjectAdded += OnObjectAdded;
            APEnvironment.ObjectMgr.ProjectSaving += OnProjectSaving;

            // The paste hook is subscribed only when the object manager also implements
            // ISVInterceptionProvider; otherwise PastedObjects stays empty and every plugged slot
            // device takes the not-pasted path.
            var svInterceptionProvider = APEnvironment.ObjectMgr as ISVInterceptionProvider;
            if (svInterceptionProvider != null)
            {
                svInterceptionProvider.SVNodesPastingInterception += OnSvNodesPasting;
            }
        }

        /// <summary>
        /// Acts only when the primary project saves while a device editor frame is the active view;
        /// it focuses the innermost first child control and then saves that editor if the project
        /// is dirty.
        /// </summary>
        private void OnProjectSaving(object sender, ProjectSavingEventArgs e)
        {
            if (IsPrimaryProject(e.ProjectHandle) && APEnvironment.Engine.Frame.ActiveView is IDeviceEditorFrame)
            {
                var activeView = APEnvironment.Engine.Frame.ActiveView;
                // Both nesting levels are checked for at least one control so that
                // Controls[0].Controls[0] cannot go out of range.
                if (activeView.Control.Controls.Count > 0 && activeView.Control.Controls[0].Controls.Count > 0)
                {
                    activeView.Control.Controls[0].Controls[0].Focus();
                    if (APEnvironment.Engine.Projects.PrimaryProject.Dirty)
                    {
                        APEnvironment.Engine.EditorManager.SaveEditor((activeView as IEditorView).Editor, true);
                    }
                }
            }
        }

        #endregion Object Manager Event Handling

        #region Device Manger Event Handling

        private void AttachToDeviceManager()
        {
            APEnvironment.DeviceMgr.DevicePlugged += OnDevicePluged;
        }

        private void AttachToOnlineManager()
        {
            APEnvironment.OnlineMgr.BeforeApplicationLogin += OnBeforeApplicationLogin;
        }

        /// <summary>
        /// AddAppGuidToUpdateList runs first, so it happens even when no device is found or the
        /// login is cancelled afterwards.
        /// </summary>
        private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            AddAppGuidToUpdateList(e);

            IDeviceObject deviceObject;
            // Resolves the node of the logging-in object, walks up to its controller node and
            // reads that node's object as a device.
            deviceObject = APEnvironment.PSHelper.GetControllerNode(APEnvironment.PSHelper.FindNode(e.ObjectGuid)).GetObject(false) as IDeviceObject;

            if (deviceObject == null)
            {
                return;
            }
            var result = new ValidationResult();
            // Validators run in the order returned; one that returns false stops the loop, but any
            // messages already added to result are kept.
            foreach (var validator in APEnvironment.ValidatorFactory.GetDescendValidators<IBeforeLogInValidator>(deviceObject.DeviceIdentification))
            {
                if (!validator.ValidateBeforeLogIn(deviceObject, e.ObjectGuid, result))
                {
                    break;
                }
            }

            // Only the first message's text becomes the cancellation exception; with three
            // messages collected, the user sees only the first.
            if (result.Messages.Any())
            {
                e.Cancel(new Exception(result.Messages[0].Text));
            }
        }

        /// <summary>
        /// Uses reflection to find an indexer named Item taking a Guid on the collection's runtime
        /// type and reads the entry for the login object's guid. It then returns that entry's
        /// private _htModuleKeyToVarRef field, or null when there is no such indexer or no entry.
        /// </summary>
        private object GetModuleKeyToVarRef(object appCollection, OnlineCancelEventArgs e)
        {
            var setItem = appCollection.GetType().GetProperty("Item", new[] { typeof(Guid) });
            object appInfo;
            if (setItem != null)
            {
                appInfo = setItem.GetValue(appCollection, new object[] { e.ObjectGuid });
            }
            else
            {
                return null;
            }

            return appInfo == null ? null : appInfo.GetPrivateFieldValue("_htModuleKeyToVarRef");
        }

        /// <summary>
        /// Gathers the device nodes that were added or moved, plus all of their device descendants,
        /// keyed by ObjectGuid. For example, adding a controller with two modules, where the
        /// changes also list the modules themselves, still yields three nodes.
        /// </summary>
        private IEnumerable<IPSNode> GetAddedNodes(PSChangedEventArgs3 e)
        {
            var addedNodes = new Dictionary<Guid, IPSNode>();

            foreach (var psChange in e.Changes)
            {
                // Changes without a node, or whose object type is not a device, are skipped before
                // the action is looked at.
                if (psChange.AffectedNode == null || !typeof(IDeviceObject).IsAssignableFrom(psChange.AffectedNode.ObjectType))
                {
                    continue;
                }

                var node = psChange.AffectedNode;
                if (psChange.Action != PSChangeAction.Added && psChange.Action != PSChangeAction.Moved)
                {
                    continue;
                }

                AddNode(addedNodes, node);
                foreach (var child in APEnvironment.PSHelper.GetAllChildren<IDeviceObject>(node))
                {
                    AddNode(addedNodes, child);
                }
            }

            return addedNodes.Values;
        }

        /// <summary>
        /// Null nodes are ignored; for a guid that is already present, the first node stored is
        /// kept.
        /// </summary>
        private void AddNode(IDictionary<Guid, IPSNode> addedNodes, IPSNode node)
        {
            if (node == null)
            {
                return;
            }

            if (!addedNodes.ContainsKey(node.ObjectGuid))
            {
                addedNodes.Add(node.ObjectGuid, node);
            }
        }

        /// <summary>
        /// Only PSChangedEventArgs3 carries the changes and project handle used here, so other
        /// argument types end at once. Any exception ends processing without being reported, and
        /// the finally block empties PastedObjects whether processing succeeded, failed or returned
        /// early.
        /// </summary>
        private void OnProjectStructureTransactionCompleted(object sender, PSChangedEventArgs e)
        {
            try
            {
                var e3 = e as PSChangedEventArgs3;
                if (e3 == null)
                {
                    return;
                }

                var addedNodes = GetAddedNodes(e3);
                if (!addedNodes.Any())
                {
                    return;
                }

                // A single handler instance processes every added node of this transaction with
                // the PostObjectAdded trigger.
                var deviceAssociationHandler = new DeviceAssociationHandler(ConfigData.DeviceConfigData.Instance());
                foreach (var node in addedNodes)
                {
                    var obj = node.GetObject(false) as IDeviceObject16;
                    if (obj != null)
                    {
                        deviceAssociationHandler.Process(e3.ProjectHandle, obj, TriggerEventType.PostObjectAdded);
                    }
                }
            }
            catch (Exception)
            {
                return;
            }
            finally
            {
                PastedObjects.Clear();
            }
        }

        /// <summary>
        /// Looks up the parent of the removed object, so the device that remains is processed with
        /// the ObjectRemoved trigger; unlike the add handler, this has no primary-project check.
        /// </summary>
        private void OnObjectRemoved(object sender, ObjectRemovedEventArgs e)
        {
            var deviceObject = (IDeviceObject16)APEnvironment.DeviceObjectHelper.GetDeviceObject(e.MetaObject.ParentObjectGuid, e.MetaObject.ProjectHandle);
            if (deviceObject == null)
            {
                return;
            }

            try
            {
                var deviceAssociationHandler = new DeviceAssociationHandler(ConfigData.DeviceConfigData.Instance());
                deviceAssociationHandler.Process(deviceObject.MetaObject.ProjectHandle, deviceObject, TriggerEventType.ObjectRemoved);
            }
            catch (Exception)
            {
            }
        }

        private void OnObjectRemoving(object sender, ObjectCancelEventArgs e)
        {
            if (!IsPrimaryProject(e.ProjectHandle))
            {
                return;
            }

            var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(e.ObjectGuid, e.ProjectHandle) as IDeviceObject16;
            if (deviceObject == null)
            {
                return;
            }

            try
            {
                var deviceAssociationHandler = new DeviceAssociationHandler(ConfigData.DeviceConfigData.Instance());
                deviceAssociationHandler.Process(e.ProjectHandle, deviceObject, TriggerEventType.ObjectRemoved);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ignores objects added by undo or redo and objects outside the primary project. A library
        /// manager object also triggers a reflective call on the library repository. Only
        /// ObjectAddedEventArgs2 leads to device processing: with no pasted object it is treated as
        /// added, otherwise as pasted. In both cases the name handler runs before the association
        /// handler.
        /// </summary>
        private void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            if (APEnvironment.UndoMgr.IsInUndo || APEnvironment.UndoMgr.IsInRedo)
            {
                return;
            }
            if (!IsPrimaryProject(e.ProjectHandle))
            {
                return;
            }
            var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid);
            if (metaObjectStub == null)
            {
                return;
            }

            if (typeof(ILibManObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                IManagedLibraryRepository repository;
                APEnvironment.ManagedLibraryMgr.FindLibrary("IoStandard, * (System)", out repository);
                // Finds the public HandleInstalled method on the base type of the repository and
                // invokes it with a single null argument; the null-conditional operators skip the
                // call when the library or method is not found.
                repository?.GetType().BaseType.GetMethod("HandleInstalled", BindingFlags.Public | BindingFlags.Instance)?.Invoke((object)repository, new object[1]);
            }

            var deviceObject = APEnvironment.DeviceObjectHelper.GetDeviceObject(e.ObjectGuid, e.ProjectHandle) as IDeviceObject16;
            if (deviceObject == null)
            {
                return;
            }

            try
            {
                var deviceAssociationHandler = new DeviceAssociationHandler(ConfigData.DeviceConfigData.Instance());
                // Plain ObjectEventArgs instances fail this cast, so such events get no name or
                // association processing.
                var addedEventArg = e as ObjectAddedEventArgs2;
                if (addedEventArg != null)
                {
                    if (addedEventArg.PastedObject == null)
                    {
                        UniformDeviceNameHandler.Instance.Process(e.ProjectHandle, deviceObject, null);
                        deviceAssociationHandler.Process(e.ProjectHandle, deviceObject, TriggerEventType.ObjectAdded);
                    }
                    else
                    {
                        UniformDeviceNameHandler.Instance.Process(e.ProjectHandle, deviceObject, addedEventArg.PastedObject);
                        deviceAssociationHandler.Process(e.ProjectHandle, deviceObject, TriggerEventType.ObjectPasted);
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A BeforeConverterUpdated stage maps to PreDeviceUpdate; every other stage maps to
        /// PostDeviceUpdate.
        /// </summary>
        private void OnDeviceUpdated(object sender, DeviceUpdateEventArgs e)
        {
            if (!IsPrimaryProject(e.ProjectHandle))
            {
                return;
            }
            var obj = APEnvironment.DeviceObjectHelper.GetDeviceObject(e.ObjectGuid, e.ProjectHandle) as IDeviceObject16;
            if (obj == null)
            {
                return;
            }

            try
            {
                var deviceAssociationHandler = new DeviceAssociationHandler(ConfigData.DeviceConfigData.Instance());
                deviceAssociationHandler.Process(e.ProjectHandle, obj, e.Stage == UpdatedStage.BeforeConverterUpdated ? TriggerEventType.PreDeviceUpdate : TriggerEventType.PostDeviceUpdate);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Turns a plug event into an ObjectAddedEventArgs2 and reuses OnObjectAdded, so the undo,
        /// primary-project and name/association logic all apply. A slot device with a matching
        /// pasted object goes down the pasted path.
        /// </summary>
        private void OnDevicePluged(object sender, DeviceEventArgs e)
        {
            ObjectAddedEventArgs2 objectAdded;

            if (IsPastingSlotDevice(e.ProjectHandle, e.ObjectGuid, out IPastedObject pastedObject))
            {
                objectAdded = new ObjectAddedEventArgs2(e.ProjectHandle, e.ObjectGuid, -1, pastedObject, false);
            }
            else
            {
                objectAdded = new ObjectAddedEventArgs2(e.ProjectHandle, e.ObjectGuid, -1, null, false);
            }
            OnObjectAdded(sender, objectAdded);
        }

        /// <summary>
        /// Clearing first keeps only the objects of the current paste; null arguments or a null
        /// list leave PastedObjects empty, and items that are not IPastedObject3 are dropped.
        /// </summary>
        private void OnSvNodesPasting(object sender, SVNodesPastingEventArgs e)
        {
            PastedObjects.Clear();

            if (e?.ObjectsToPaste == null)
            {
                return;
            }

            IEnumerable<object> pastedObjects = e.ObjectsToPaste;
            foreach (object obj in pastedObjects)
            {
                if (obj is IPastedObject3 pastedObject)
                {
                    PastedObjects.Add(pastedObject);
                }
            }
        }

        #endregion Device Manger Event Handling

        #region Component Properties

        /// <summary>
        /// Cached on first access, so a later change to APEnvironment.LanguageModelMgr is not seen.
        /// </summary>
        protected ILanguageModelManager LanguageModelMgr => _languageModelMgr ?? (_languageModelMgr = APEnvironment.LanguageModelMgr);

        /// <summary>
        /// Virtual and read on every access, so a subclass can substitute its own event manager.
        /// </summary>
        protected virtual IEventManager EventMgr => APEnvironment.EventMgr;
        #endregion Component Properties


        /// <summary>
        /// Only slot device objects can match, and the match is the first pasted object whose
        /// ParentSVNodeGuid equals objGuid. When the stub is missing or the type is not a slot
        /// device, it returns false with pastedObject null.
        /// </summary>
        protected bool IsPastingSlotDevice(int projectHandle, Guid objGuid, out IPastedObject pastedObject)
        {
            pastedObject = null;
            var metaObjectStub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
            if (metaObjectStub == null)
            {
                return false;
            }
            if (typeof(ISlotDeviceObject).IsAssignableFrom(metaObjectStub.ObjectType))
            {
                pastedObject = PastedObjects.FirstOrDefault(obj => obj.ParentSVNodeGuid == objGuid);
                return pastedObject != null;
            }

            return false;
        }
    }
}
