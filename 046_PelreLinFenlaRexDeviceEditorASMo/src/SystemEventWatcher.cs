using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.DeviceEditor.ASModules
{
    /// <summary>
    /// Defines the <see cref="SystemEventWatcher" />
    /// 监听DCM的所有操作，捕获每个操作的操作类型，并根据类型限制操作；normal child limiation validator is in DeviceAdingChecker.
    /// </summary>
    [SystemInterface("PelreLin.FenlaRex.DeviceEditor.ASModules.SystemEventWatcher")]
    [TypeGuid("{91B5FC5E-E901-437B-A82F-8493535333DC}")]
    public class SystemEventWatcher : ISystemInstanceRequiresInitialization
    {
        #region Monitor core event: ObjectAdding, SVNodesPasting
        /// <summary>
        /// 所有系统实例可用后，挂接对象管理器的添加与粘贴事件。
        /// </summary>
        public void OnAllSystemInstancesAvailable()
        {
            // Hooks are attached only after all system instances exist, because ObjectMgr is
            // resolved through the dependency bag.
            AttachToObjectManager();
        }

        private void AttachToObjectManager()
        {
            // Handlers are added once and never removed, so this must not be called twice or every
            // event would be handled twice.
            APEnvironment.ObjectMgr.ObjectAdding += OnObjectAdding;

            // Paste interception exists only when the object manager implements
            // ISVInterceptionProvider; without it, pastes are checked only through ObjectAdding.
            var svInterceptionProvider = APEnvironment.ObjectMgr as ISVInterceptionProvider;
            if (svInterceptionProvider != null)
            {
                svInterceptionProvider.SVNodesPastingInterception += OnSVNodesPastingInterception;
            }
        }

        /// <summary>
        /// ElreVia pasting pattern is different than addting， in adding we'll set cancel by ourself；
        /// But for pasting, if we want to to cancel, should delete objects instead.
        /// </summary>
        private void OnSVNodesPastingInterception(object sender, SVNodesPastingEventArgs e)
        {
            // An empty selection guid or an empty paste leaves nothing to check, so the paste goes
            // ahead.
            if (e == null || e.SelectedNodeGuid.Equals(Guid.Empty) || e.ObjectsToPaste.Count == 0)
            {
                return;
            }

            var selectedNode = PSHelper.FindNode(e.SelectedNodeGuid, e.ProjectHandle);
            if (selectedNode == null)
            {
                return;
            }

            var pastedItems = new List<IPastedObject>();
            foreach (var item in e.ObjectsToPaste)
            {
                var p = item as IPastedObject;
                if (p != null)
                {
                    pastedItems.Add(p);
                }
            }

            // Only top-level pasted items become direct children of the target; their descendants
            // come along inside them and must not be counted against the target.
            var rootDevices = GetRootNodes(pastedItems);
            if (!rootDevices.Any())
            {
                return;
            }

            // The items may go under the selected node or beside it, and the limit belongs to
            // whichever node becomes their real parent.
            selectedNode = FindPastedParentNode(rootDevices, selectedNode);

            var parentDev = DeviceObjHelper.GetDeviceObject(selectedNode.ObjectGuid, selectedNode.ProjectHandle);
            if (parentDev == null)
            {
                return;
            }

            var ids = new List<IDeviceIdentification>();
            foreach (var pastedObj in rootDevices)
            {
                var childDev = pastedObj.Object as IDeviceObject;
                if (childDev == null)
                {
                    continue;
                }

                // One root that isn't allowed under the parent cancels the whole paste, because
                // the list is cleared.
                if (!DeviceTypeHelper.CanBeChild(parentDev, childDev))
                {
                    APEnvironment.Engine.MessageService.Error(Resources.Resource.CANNOT_PASTED_HERE);
                    // A paste can't be cancelled the way an add can; clearing ObjectsToPaste is
                    // how it is stopped.
                    e.ObjectsToPaste.Clear();
                    return;
                }

                ids.Add(childDev.DeviceIdentification);
            }

            var result = new ValidationResult();

            // DIAP-6728
            if (!ValidateObjectAdding(ids, selectedNode, result))
            {
                // The first checker message is shown, with a general max-number text used when
                // none was added.
                var message = result.Messages.Count > 0 ? result.Messages[0].Text : Resources.Resource.CANNOT_ADD_REACHED_MAX_NUM;
                APEnvironment.Engine.MessageService.Error(message);
                e.ObjectsToPaste.Clear();
            }
        }

        private IPSNode FindPastedParentNode(IEnumerable<IPastedObject> rootDevices, IPSNode selectedNode)
        {
            foreach (var item in rootDevices)
            {
                // The first root whose stored parent matches decides the result; the other roots
                // are not checked.
                if (item.ParentSVNodeGuid == selectedNode.ObjectGuid)
                {
                    return selectedNode;
                }

                // If pasted at a same level, we should return selected node's parent for validation.
                if (selectedNode.ParentNode != null && item.ParentSVNodeGuid == selectedNode.ParentNode.ObjectGuid)
                {
                    return selectedNode.ParentNode;
                }
            }

            return selectedNode;
        }

        /// <summary>
        /// 从多个节点中获取根节点列表（多个节点用ctrl多选，且父子节点不同时含有父节点）.
        /// </summary>
        private IEnumerable<IPastedObject> GetRootNodes(IList<IPastedObject> nodes)
        {
            var rootDevices = new List<IPastedObject>();
            foreach (var node in nodes)
            {
                if (!HasParent(node, nodes))
                {
                    rootDevices.Add(node);
                }
            }

            return rootDevices;
        }

        /// <summary>
        /// 判断节点是否含有父节点.
        /// </summary>
        private bool HasParent(IPastedObject pastedObj, IList<IPastedObject> nodes)
        {
            // Compares with every item, including itself, so an item that is its own parent would
            // not count as a root.
            return nodes.Any(obj => obj.ObjectGuid == pastedObj.ParentSVNodeGuid);
        }

        /// <summary>
        /// Validate if an IObject can be added to the parent node, use only when its DeviceIdentifications are available.
        /// </summary>
        /// <param name="obj">The DeviceObject to be added.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="result">The validation result</param>
        /// <returns>true if the object can be added successfully; otherwise false.</returns>
        private bool ValidateObjectAdding(IObject obj, IPSNode parentNode, IValidationResult result)
        {
            // Anything that isn't a device object is always allowed to be added.
            var obj2 = obj as IDeviceObject5;
            if (obj2 == null)
            {
                return true;
            }

            var ids = new List<IDeviceIdentification>() { obj2.DeviceIdentificationNoSimulation };
            return ValidateObjectAdding(ids, parentNode, result);
        }

        /// <summary>
        /// Validate if the DeviceObjects can be added to the parent node.
        /// </summary>
        /// <param name="deviceIds">The DeviceObjecct Identifications to be added.</param>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="result">The validation result</param>
        /// <returns>true if the object can be added successfully; otherwise false.</returns>
        private bool ValidateObjectAdding(IEnumerable<IDeviceIdentification> deviceIds, IPSNode parentNode, IValidationResult result)
        {
            foreach (var checker in Checkers)
            {
                // Checkers stop at the first refusal, so later checkers never run and never add
                // messages once one has refused.
                if (checker.GetMatch(deviceIds) != MatchCode.Unknown)
                {
                    if (!checker.CheckBeforeAdd(deviceIds, parentNode, result))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Handle ObjectAdding event.
        /// </summary>
        /// <param name="sender">The event source.</param>
        /// <param name="e">The event arguments.</param>
        public void OnObjectAdding(object sender, ObjectAddingEventArgs e)
        {
            if (e == null)
            {
                return;
            }

            // Only the extended event args give the parent guid and Cancel, so older args are let
            // through unchecked.
            var e4 = e as ObjectAddingEventArgs4;
            if (e4 == null)
            {
                return;
            }

            var parentNode = PSHelper.FindNode(e4.ParentObjectGuid, e4.ProjectHandle);
            if (parentNode == null)
            {
                return;
            }

            var result = new ValidationResult();
            if (!ValidateObjectAdding(e4.Object, parentNode, result))
            {
                var errorMessage = result.Messages.Count > 0 ?
                    result.Messages[0].Text : string.Format(Resources.Resource.FAILEDTOADD, e.Name);

                // Cancelling with an exception refuses the addition; its message is the text the
                // user gets.
                e4.Cancel(new InvalidOperationException(errorMessage));

                // Some cases the device page will not be refreshed (DIAP-6535)
                if (e4.PastedObject != null)
                {
                    // When the add comes from a paste, the error is also shown in a message box,
                    // because the device page may not refresh on its own.
                    APEnvironment.Engine.MessageService.Error(errorMessage);
                }
            }
        }
        #endregion

        #region service provider
        #region util helper
        /// <summary>
        /// Gets or sets the DeviceTypeHelper.
        /// </summary>
        protected virtual IDeviceTypeHelper DeviceTypeHelper => APEnvironment.DeviceTypeHelper;

        /// <summary>
        /// Gets or sets the device object helper.
        /// </summary>
        protected virtual IDeviceObjectHelper DeviceObjHelper => APEnvironment.DeviceObjectHelper;
        #endregion

        #region extensions
        /// <summary>
        /// Gets or sets the device adding checkers.
        /// </summary>
        protected virtual IEnumerable<IDeviceAddingChecker> Checkers => APEnvironment.Checkers;

        /// <summary>
        /// Gets or sets project structure helper.
        /// </summary>
        protected virtual IProjectStructureHelper PSHelper => APEnvironment.PSHelper;
        #endregion
        #endregion
    }
}
