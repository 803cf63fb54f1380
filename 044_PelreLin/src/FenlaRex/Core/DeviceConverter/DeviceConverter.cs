/*
 * Coordinates device replacement in the project tree: it builds update requests from project nodes
 * and merges updates that target the same new device. It then runs one handler per selected update
 * inside a single undo command action, calls category-specific updaters and validators, and
 * reports the outcome. Updaters come from the plug-in cache once all system instances exist, and
 * are kept in a static map keyed by device category. While an update runs, its request sits on a
 * stack so the device manager's DeviceUpdated callback can find the matching update and run its
 * updated-handler between two published project-tree events. Only the async path sets
 * CurrentProgressCallback, which decides where validation results and errors are reported.
 */
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.CommonUtilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace PelreLin.FenlaRex.Core.DeviceConverter
{
    /// <summary>
    /// Registered with the component framework as a system instance that needs initialization. It
    /// publishes the device-updated event from its constructor and revokes it on Dispose.
    /// </summary>
    [PELTELOR.ElreVia.Core.Components.TypeGuid("{720D7DD2-321F-4319-8987-003A1974BD20}")]
    [PELTELOR.ElreVia.Core.Components.SystemInterface("PelreLin.FenlaRex.Core.DeviceConverter.DeviceConverter")]
    internal class DeviceConverter : PELTELOR.ElreVia.Core.Components.ISystemInstanceRequiresInitialization, IDeviceConverter2, IEventSource
    {
        /// <summary>
        /// Shared by every instance and filled only by InitDeviceUpdater. Entries are appended and
        /// never removed, so updaters stay registered for the life of the process.
        /// </summary>
        private static Dictionary<DeviceCategory, List<IDeviceUpdater>> UpdaterMap = new Dictionary<DeviceCategory, List<IDeviceUpdater>>();
        private bool disposed = false;
        public IParameterConverter ParamConverter
        {
            get
            {
                return _paramConverter;
            }
        }

        /// <summary>
        /// Set only by UpdateDevicesAsync. While it is null, UpdateDevices writes validation
        /// messages to the message storage and errors to the engine's message service instead of to
        /// a callback.
        /// </summary>
        public IDeviceUpdateCallback CurrentProgressCallback { get; private set; }

        /// <summary>
        /// Filled in OnAllSystemInstancesAvailable from navigator extensions. IsHiddenNode treats a
        /// node as hidden as soon as any of these callbacks returns false.
        /// </summary>
        private readonly List<NavigatorControlFilterCallback> _extendedFilterCallbacks =
            new List<NavigatorControlFilterCallback>();

        /// <summary>
        /// Holds the requests currently being executed. OnDeviceUpdated only looks at the top
        /// entry, so a nested UpdateDevices call shadows the outer request until it pops.
        /// </summary>
        private readonly Stack<IDeviceUpdateRequest> _updateRequestStack = new Stack<IDeviceUpdateRequest>();
        private readonly bool _deviceUpdateHotFixApplied;

        private readonly ParamConverter _paramConverter = new ParamConverter();

        /// <summary>
        /// Registering the publisher here means the event name exists from construction until
        /// RevokeEvents runs in Dispose.
        /// </summary>
        public DeviceConverter()
        {
            PublishEvents();
        }

        /// <summary>
        /// Called by the component manager once every system instance is available, which is why
        /// the device manager, plug-in cache and navigator extensions are resolved here rather than
        /// in the constructor. If the device manager cannot be found, nothing is subscribed, so
        /// updated-handlers never run for device changes.
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            //Subscribe to DeviceUpdated event:
            IDeviceManager10 deviceMgr =
                PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.GetSystemInstance<IDeviceManager10>();
            if (deviceMgr != null)
            {
                deviceMgr.DeviceUpdating += OnDeviceUpdating;
                deviceMgr.DeviceUpdated += OnDeviceUpdated;
            }

            InitDeviceUpdater();

            foreach (INavigatorControlExtension extension in APEnvironment.NavigatorControlExtensions)
            {
                // A null argument is passed, and only extensions that return a non-null callback
                // contribute a filter.
                NavigatorControlFilterCallback filterCallback = extension.GetAdditionalFilterCallback(null);
                if (filterCallback != null)
                {
                    _extendedFilterCallbacks.Add(filterCallback);
                }
            }
        }
        public EventCategory Category
        {
            get { return EventCategory.AP; }
        }

        public void PublishEvents()
        {
            // Publish project tree device update event.
            var publishDeviceUpdatedEventByType = new EventPublisher<DeviceUpdateEventArgs>(this);
            EventMgr.AddEventPublisher<DeviceUpdateEventArgs>(EventNameConstants.PROJTREE_DEVICE_UPDATED_EVENT_NAME,
                publishDeviceUpdatedEventByType);
        }

        public void RevokeEvents()
        {
            EventMgr.RemoveEventPublisher(EventNameConstants.PROJTREE_DEVICE_UPDATED_EVENT_NAME);
        }

        /// <summary>
        /// Virtual so a subclass can supply a different event manager; publishing, raising and
        /// revoking all go through this one property.
        /// </summary>
        protected virtual IEventManager EventMgr => APEnvironment.EventMgr;

        /// <summary>
        /// Raised by the device manager before a device is changed. The hot fix is applied whenever
        /// the flag reads false.
        /// </summary>
        private void OnDeviceUpdating(object sender, DeviceCancelEventArgs e)
        {
            //call at begin of the updating
            // Apply hotfix if it hasn't been applied yet
            if (!_deviceUpdateHotFixApplied)
            {
                DeviceUpdateHotFix.ApplyHotFix();
            }
        }

        /// <summary>
        /// Only DeviceEventArgs2 notifications for nodes found in the project structure are
        /// forwarded; anything else raises no event at all.
        /// </summary>
        private void OnDeviceUpdated(object sender, DeviceEventArgs e)
        {
            DeviceEventArgs2 deviceEventArgs = e as DeviceEventArgs2;
            if (deviceEventArgs == null)
            {
                return;
            }

            var node = ProjectStructureHelper.Instance.FindNode(e.ObjectGuid, e.ProjectHandle);
            if (node == null)
            {
                return;
            }

            // Subscribers see the same args twice, tagged BeforeConverterUpdated and then
            // AfterConverterUpdated, with the optional handler run in between.
            EventMgr.RaiseEvent(EventNameConstants.PROJTREE_DEVICE_UPDATED_EVENT_NAME, this,
                DeviceUpdateEventArgs.Create(deviceEventArgs, UpdatedStage.BeforeConverterUpdated));

            // The stack is empty outside UpdateDevices, so device changes made elsewhere still
            // raise both events but run no handler.
            if (_updateRequestStack.Any())
            {
                // Only the innermost request is searched, and the first update whose
                // IsDeviceUpdated accepts the node's guid wins.
                IDeviceUpdate deviceUpdate = _updateRequestStack.Peek().DeviceUpdateList.Find(update => update.IsDeviceUpdated(node.ObjectGuid));
                if (deviceUpdate != null)
                {
                    ExecuteHandler<IDeviceUpdatedHandler>(deviceUpdate);
                }
            }

            EventMgr.RaiseEvent(EventNameConstants.PROJTREE_DEVICE_UPDATED_EVENT_NAME, this,
                DeviceUpdateEventArgs.Create(deviceEventArgs, UpdatedStage.AfterConverterUpdated));
        }


        /// <summary>
        /// An unknown guid yields an empty request. UpdateDevices accepts that request and then
        /// executes nothing.
        /// </summary>
        public IDeviceUpdateRequest PrepareUpdateList(bool isUpdateAll, int projectHandle,
            IDeviceIdentification newDeviceId, Guid objGuid)
        {
            DeviceUpdateRequest updateRequest = new DeviceUpdateRequest(this);
            IPSNode node = ProjectStructureHelper.Instance.FindNode(objGuid, projectHandle);
            if (node == null)
            {
                return updateRequest;
            }

            updateRequest.BuildDeviceUpdateList(node, newDeviceId);

            // A partial update clears IgnoreMainDevice on every non-alias entry. UpdateDevices
            // only executes and validates entries carrying that flag, so those entries drop out
            // and only alias-device entries keep whatever flag they had.
            if (!isUpdateAll)
            {
                foreach (var deviceUpdate in updateRequest.DeviceUpdateList.Where(deviceUpdate =>
                             !deviceUpdate.HasUpdateFlags(DeviceUpdateFlags.AliasDevice)))
                {
                    deviceUpdate.ClearUpdateFlags(DeviceUpdateFlags.IgnoreMainDevice);
                }
            }

            return updateRequest;
        }

        /// <summary>
        /// Every guid is appended to one shared request; guids with no node are skipped silently.
        /// </summary>
        public IDeviceUpdateRequest PrepareUpdateList(bool isUpdateAll, int projectHandle,
            IDeviceIdentification newDeviceId, List<Guid> objGuids)
        {
            DeviceUpdateRequest updateRequest = new DeviceUpdateRequest(this);
            foreach (var guid in objGuids)
            {
                IPSNode node = ProjectStructureHelper.Instance.FindNode(guid, projectHandle);
                if (node == null)
                {
                    continue;
                }

                updateRequest.BuildDeviceUpdateList(node, newDeviceId);
            }

            if (!isUpdateAll)
            {
                foreach (var deviceUpdate in updateRequest.DeviceUpdateList.Where(deviceUpdate =>
                             !deviceUpdate.HasUpdateFlags(DeviceUpdateFlags.AliasDevice)))
                {
                    deviceUpdate.ClearUpdateFlags(DeviceUpdateFlags.IgnoreMainDevice);
                }
            }

            return updateRequest;
        }

        /// <summary>
        /// Returns every input update in the same order, marking duplicates instead of removing
        /// them. Example: A, B and C target new devices X, Y and X, and all have IgnoreMainDevice.
        /// A and B run normally. C gets SkipUpdateAction true, and C's guid is added to
        /// A.TargetSameDeviceGuids. Find returns the earliest match, so every later duplicate
        /// attaches to the first update for that device.
        /// </summary>
        private List<IDeviceUpdate> BatchSameDeviceUpdateRequest(IDeviceUpdateRequest updateRequest)
        {
            List<IDeviceUpdate> mergedUpdateList = new List<IDeviceUpdate>();

            foreach (var request in updateRequest.DeviceUpdateList)
            {
                var sameDeviceUpdate = mergedUpdateList.Find(n =>
                        APEnvironment.DeviceTypeHelper.IsSameDevice(n.NewDeviceId, request.NewDeviceId, true));

                if (sameDeviceUpdate != null && request.HasUpdateFlags(DeviceUpdateFlags.IgnoreMainDevice) &&
                    sameDeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.IgnoreMainDevice))
                {
                    request.SkipUpdateAction = true; //sameDeviceUpdate 已經執行，跳過此次updateAction 的執行
                    sameDeviceUpdate.TargetSameDeviceGuids.Add(request.ObjectGuid);
                }
                else
                {
                    // Reset explicitly, so a request that was marked as skipped in an earlier run
                    // executes again when it is no longer a duplicate.
                    request.SkipUpdateAction = false;
                }

                mergedUpdateList.Add(request);
            }

            return mergedUpdateList;
        }

        /// <summary>
        /// The whole run happens while the request is on the stack. The order is: before-update
        /// hooks, handlers, after-update hooks, then validation. Returns false only when an
        /// exception is caught inside the try block.
        /// </summary>
        public bool UpdateDevices(IDeviceUpdateCallback progressCallback, IDeviceUpdateRequest updateRequest)
        {
            if (updateRequest == null)
            {
                throw new ArgumentNullException(nameof(updateRequest));
            }

            // Merging runs outside the try block, so exceptions thrown here reach the caller
            // instead of becoming a false result.
            var mergedDeviceUpdateList = BatchSameDeviceUpdateRequest(updateRequest);

            APEnvironment.LogWrapper.Info(this.ToTypeFullName(), "Started to update devices...");

            IProjectTreeUndoManager2 undoMgr = APEnvironment.UndoMgr;
            try
            {
                // Pushed before any handler runs, so DeviceUpdated notifications raised during the
                // handlers can find this request.
                _updateRequestStack.Push(updateRequest);
                HandleBeforeUpdate(updateRequest);

                // This is a lazy LINQ query, so the loop, HandleAfterUpdateAll and
                // ValidateSelectedDevices each filter mergedDeviceUpdateList again.
                var selectedDevices = mergedDeviceUpdateList.Where(update => update.HasUpdateFlags(DeviceUpdateFlags.IgnoreMainDevice));

                // All handler work is grouped in one command action. The finally block ends the
                // action and then clears the undo manager.
                undoMgr.BeginCommandAction(EditActionType.Cmd);
                foreach (var deviceUpdate in selectedDevices)
                {
                    // Log update action
                    progressCallback?.StartUpdate(deviceUpdate);

                    // Update the device
                    var result = ExecuteHandler<IDoUpdateHandler>(deviceUpdate);

                    progressCallback?.CompleteUpdate(deviceUpdate, result);
                }

                HandleAfterUpdateAll(selectedDevices);
                ValidationResult validationResult = ValidateSelectedDevices(selectedDevices);
                // report update status
                if (CurrentProgressCallback == null)
                {
                    foreach (var message in validationResult.Messages)
                    {
                        APEnvironment.MsgStorage.AddMessage(APEnvironment.MsgCategory, message);
                    }
                }
                else
                {
                    CurrentProgressCallback.CompleteValidate(validationResult);
                }
            }
            catch (Exception ex) when (ex != null)
            {
                // Any exception from handlers, updaters or validation ends the run with a single
                // error message. The finally block still runs.
                if (CurrentProgressCallback == null)
                {
                    APEnvironment.Engine.MessageService.Error(ex.Message);
                }
                else
                {
                    CurrentProgressCallback.DisplayErrorMessage(ex.Message);
                }

                return false;
            }
            finally
            {
                // The command action is closed before the request is popped and before the undo
                // history is cleared.
                undoMgr.EndCommandAction();
                _updateRequestStack.Pop();
                undoMgr.Clear();
                APEnvironment.LogWrapper.Info(this.ToTypeFullName(), "Finished the device update.");
            }

            return true;
        }

        /// <summary>
        /// A partial update of one node with no progress callback; see PrepareUpdateList for which
        /// entries stay selected.
        /// </summary>
        public bool UpdateDevices(int projectHandle, IDeviceIdentification newDeviceId, Guid objGuid)
        {
            var updateRequest = PrepareUpdateList(false, projectHandle, newDeviceId, objGuid);
            return UpdateDevices(null, updateRequest);
        }

        /// <summary>
        /// No flags are cleared here, unlike PrepareUpdateList with isUpdateAll false. Each node is
        /// built against its dictionary key, and all nodes share one request.
        /// </summary>
        public bool UpdateDevices(Dictionary<IDeviceIdentification, List<IPSNode>> deviceUpdateMap,
            IDeviceUpdateCallback progressCallback)
        {
            // Force update
            DeviceUpdateRequest updateRequest = new DeviceUpdateRequest(this);
            foreach (var nodePair in deviceUpdateMap)
            {
                foreach (var node in nodePair.Value)
                    updateRequest.BuildDeviceUpdateList(node, nodePair.Key);
            }

            return UpdateDevices(progressCallback, updateRequest);
        }

        public bool UpdateDevices(int projectHandle, IDeviceIdentification newDeviceId, List<Guid> objGuids)
        {
            var updateRequest = PrepareUpdateList(false, projectHandle, newDeviceId, objGuids);
            return UpdateDevices(null, updateRequest);
        }

        /// <summary>
        /// The full list goes only to updaters that implement IDeviceUpdater2, first for Controller
        /// and then for Label. Updaters in other categories get no before-update call.
        /// </summary>
        private void HandleBeforeUpdate(IDeviceUpdateRequest updateRequest)
        {
            if (updateRequest != null)
            {
                var updateList = updateRequest.DeviceUpdateList;
                GetDeviceUpdater<IDeviceUpdater2>(DeviceCategory.Controller)
                    .ForEach(deviceUpdater => deviceUpdater.HandleBeforeUpdate(updateList));
                GetDeviceUpdater<IDeviceUpdater2>(DeviceCategory.Label)
                    .ForEach(deviceUpdater => deviceUpdater.HandleBeforeUpdate(updateList));
            }
        }

        private void HandleAfterUpdateAll(IEnumerable<IDeviceUpdate> selectedDevices)
        {
            if (selectedDevices == null || !selectedDevices.Any())
            {
                return;
            }

            foreach (var deviceUpdate in selectedDevices)
            {
                HandleAfterUpdate(deviceUpdate);
            }
        }

        /// <summary>
        /// Skipped unless the update is selected, its node was found and it has a category. Every
        /// updater in that category then runs, in plug-in discovery order.
        /// </summary>
        private void HandleAfterUpdate(IDeviceUpdate deviceUpdate)
        {
            if (deviceUpdate.IsSelected && deviceUpdate.CanFindNode && deviceUpdate.Category != null)
            {
                if (UpdaterMap.TryGetValue(deviceUpdate.Category.Value, out var updaters))
                {
                    foreach (IDeviceUpdater updater in updaters)
                    {
                        updater.HandleAfterUpdate(deviceUpdate);
                    }
                }
            }
        }

        private ValidationResult ValidateSelectedDevices(IEnumerable<IDeviceUpdate> selectedDevices)
        {
            ValidationResult result = new ValidationResult();
            if (selectedDevices == null || !selectedDevices.Any())
            {
                return result;
            }

            // Messages are cleared only when something was selected, so an empty run leaves
            // earlier messages in place.
            APEnvironment.MsgStorage.ClearMessages(APEnvironment.MsgCategory);

            // Validation starts from root updates and descends through the project tree from each
            // root node.
            foreach (var deviceUpdate in selectedDevices.Where(deviceUpdate => deviceUpdate.IsRoot))
            {
                ValidateAllNodes(deviceUpdate, deviceUpdate.Node, ref result);
            }

            return result;
        }

        /// <summary>
        /// Looks only at direct subdevice updates and matches them by object guid. Returns null
        /// when there is no parent update or no match.
        /// </summary>
        private IDeviceUpdate FindSubdeviceUpdate(IDeviceUpdate parentDeviceUpdate, IPSNode node)
        {
            if (parentDeviceUpdate == null)
            {
                return null;
            }

            foreach (var subdeviceUpdate in parentDeviceUpdate.SubdeviceUpdateList)
            {
                if (subdeviceUpdate.Node != null && subdeviceUpdate.Node.ObjectGuid == node.ObjectGuid)
                {
                    return subdeviceUpdate;
                }
            }

            return null;
        }

        /// <summary>
        /// Recursion stops at nodes that are not device objects, and their subtrees are not
        /// visited. A child with no matching subdevice update is still validated, with a null
        /// update.
        /// </summary>
        private void ValidateAllNodes(IDeviceUpdate deviceUpdate, IPSNode node, ref ValidationResult result)
        {
            if (node == null || !typeof(PELTELOR.ElreVia.DeviceObject.IDeviceObject).IsAssignableFrom(node.ObjectType))
            {
                return;
            }

            // An update carrying both IgnoreMainDevice and SkipUpdateFromCompareDevice suppresses
            // validation of its node and of its entire subtree.
            if (deviceUpdate != null && deviceUpdate.HasUpdateFlags(DeviceUpdateFlags.IgnoreMainDevice) &&
                deviceUpdate.HasUpdateFlags(DeviceUpdateFlags.SkipUpdateFromCompareDevice))
            {
                return;
            }

            ValidateAfterUpdate(node, ref result);
            AddExternalConvertMessage(deviceUpdate, result);

            foreach (var childNode in node.GetNodes())
            {
                var childDeviceUpdate = FindSubdeviceUpdate(deviceUpdate, childNode);
                ValidateAllNodes(childDeviceUpdate, childNode, ref result);
            }
        }

        /// <summary>
        /// Only IDeviceUpdate2 entries contribute. Only ExternalCategoryCheck strings with
        /// non-empty text are added, each with its own severity.
        /// </summary>
        private static void AddExternalConvertMessage(IDeviceUpdate deviceUpdate, IValidationResult result)
        {
            if (deviceUpdate is IDeviceUpdate2 deviceUpdate2)
            {
                foreach (var extraMsg in deviceUpdate2.ExternalStrings.Where(msg =>
                             msg.DeviceUpdateReqMsgType.Equals(DeviceUpdateReqMsgType.ExternalCategoryCheck) &&
                             !string.IsNullOrEmpty(msg.Message)))
                {
                    APEnvironment.ValidationHelper.AddMessage(result,
                        extraMsg.Severity, extraMsg.Message);
                }
            }
        }

        /// <summary>
        /// A single validator can implement both interfaces and then runs twice, first
        /// after-compile and then after-update, writing into the same result.
        /// </summary>
        private void ValidateAfterUpdate(IPSNode node, ref ValidationResult result)
        {
            var device = DeviceObjectHelper.Instance.GetDeviceObject(node);
            if (device == null)
            {
                return;
            }

            foreach (var validator in APEnvironment.ValidatorFactory.GetValidators(
                         DeviceObjectHelper.Instance.GetDeviceId(node)))
            {
                // Validate after compile
                if (validator is ICompileValidator compileValidator)
                {
                    compileValidator.ValidateAfterCompile(device, result);
                }

                // Validate after update
                if (validator is IAfterUpdateValidator validateAfterUpdateValidator)
                {
                    validateAfterUpdateValidator.ValidateAfterUpdate(device, result);
                }
            }
        }

        /// <summary>
        /// The callback is stored before the task starts and reset inside the task after
        /// UpdateDevices returns. UpdateDevices turns exceptions from its try block into false, so
        /// the reset also runs in that case.
        /// </summary>
        public async Task<bool> UpdateDevicesAsync(IDeviceUpdateCallback progressCallback,
            IDeviceUpdateRequest updateRequest)
        {
            CurrentProgressCallback = progressCallback;
            return await Task.Run(() =>
            {
                var result = UpdateDevices(progressCallback, updateRequest);
                CurrentProgressCallback = null;
                return result;
            });
        }

        /// <summary>
        /// Create updaters for all user defined device
        /// </summary>

        private static void InitDeviceUpdater()
        {
            // Creates one instance per plug-in type that implements IDeviceUpdater, skips null
            // instances, and groups them by the Category each instance reports.
            var types =
                PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.PlugInCache.GetTypes(
                    typeof(IDeviceUpdater).FullName, null);

            foreach (var type in types)
            {
                var instance =
                    PELTELOR.ElreVia.Core.Components.ComponentManager.Singleton.CreateInstance<IDeviceUpdater>(type);
                if (instance != null)
                {
                    if (!UpdaterMap.ContainsKey(instance.Category))
                    {
                        UpdaterMap.Add(instance.Category, new List<IDeviceUpdater> { instance });
                    }
                    else
                    {
                        UpdaterMap[instance.Category].Add(instance);
                    }
                }
            }
        }

        /// <summary>
        /// Filters by runtime type, so an updater that does not implement T is left out. An
        /// unregistered category gives an empty list.
        /// </summary>
        private List<T> GetDeviceUpdater<T>(DeviceCategory category)
        {
            List<T> result = new List<T>();
            if (UpdaterMap.TryGetValue(category, out var updaters))
            {
                foreach (var updater in updaters)
                {
                    if (updater is T t)
                    {
                        result.Add(t);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Uses only the first handler the factory returns. Check and Execute short-circuit, so
        /// Execute runs only when Check passes.
        /// </summary>
        private bool ExecuteHandler<T>(IDeviceUpdate deviceUpdate)
            where T : IDeviceUpdateHandler<IDeviceUpdate>
        {
            DeviceUpdateHandlerFactory<IDeviceUpdate, T> handlerFactory =
                new DeviceUpdateHandlerFactory<IDeviceUpdate, T>();
            var handler = handlerFactory.GetHandlers(deviceUpdate).FirstOrDefault();

            return handler != null && handler.Check(deviceUpdate) && handler.Execute(deviceUpdate);
        }

        /// <summary>
        /// A node with no meta object stub counts as hidden. Otherwise it stays visible only when
        /// every extension callback accepts it, and null is passed for the callbacks' other two
        /// arguments.
        /// </summary>
        public bool IsHiddenNode(IPSNode node)
        {
            IMetaObjectStub metaObjectStub =
                APEnvironment.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            if (metaObjectStub == null)
            {
                return true;
            }

            foreach (var callback in _extendedFilterCallbacks)
            {
                if (!callback(null, metaObjectStub, null))
                {
                    return true;
                }
            }

            return false;
        }

        // Protected implementation of Dispose pattern. 
        protected virtual void Dispose(bool disposing)
        {
            // The disposed flag makes repeated Dispose calls do nothing. Events are revoked only
            // on the disposing path.
            if (disposed)
                return;

            if (disposing)
            {
                RevokeEvents();
            }

            disposed = true;
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
