/*
 * Navigates and edits a project's device tree. Each lookup turns an object guid into a
 * project-structure node, where a project handle of -1 means the primary project, and the queries
 * then walk that node's GetNodes children or its ParentNode chain. Child searches filter either by
 * a generic type tested against each node's ObjectType, or by device identification read from the
 * object's meta stub. Depth-limited, full-depth, depth-sorted and Index-sorted traversals all
 * recurse over GetNodes. Edits go through the object manager or a serialized copy, and UI helpers
 * read or set the selection in a navigator view.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.NavigatorControl;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.LibManObject;

using PelreLin.FenlaRex.ControlLib.Utility;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>
    /// Only one instance exists: the constructor is private and the static field below builds it.
    /// Most public lookups accept a project handle, and -1 stands for the primary project. Methods
    /// without a handle, such as FindNode(Guid), GetRootNodes and MoveNode, always work on the
    /// primary project.
    /// </summary>
    public class ProjectStructureHelper : IProjectStructureHelper, IUtility
    {
        /// <summary>
        /// Returns the instance built by the static initializer of _instance, so it is ready before
        /// the first call.
        /// </summary>
        public static ProjectStructureHelper Instance => _instance;

        #region Private helpers

        /// <summary>
        /// Reads APEnvironment.ObjectMgr on every access instead of caching it, so all helpers here
        /// talk to whatever object manager the environment currently holds.
        /// </summary>
        protected PELTELOR.ElreVia.Core.Objects.IObjectManager8 ObjectManager => APEnvironment.ObjectMgr;

        protected PELTELOR.ElreVia.Core.Objects.IObjectFactory ObjectFactory => ComponentManager.Singleton.CreateInstance<IObjectFactory>(TypeGuidConstants.GUID_DEVICE_OBJECT_FACTORY);

        /// <summary>
        /// 取projectStructure
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <returns></returns>
        private PELTELOR.ElreVia.Core.Objects.IProjectStructure GetProjectStructure(int projectHandle)
        {
            // The value -1 is replaced by the primary project's handle. If there is no primary
            // project, GetCurrentProjectHandle also yields -1, and that value goes on to the
            // object manager unchanged.
            return ObjectManager.GetProjectStructure(projectHandle == -1 ? GetCurrentProjectHandle() : projectHandle);
        }
        #endregion

        private ProjectStructureHelper() { }

        public IPSNode FindNode(Guid objectGuid)
        {
            // Passing -1 makes the lookup run against the primary project.
            return FindNode(objectGuid, -1);
        }

        /// <summary>
        /// 根据objectGuid查找目标Node
        /// </summary>
        /// <param name="objectGuid"></param>
        /// <param name="projectHandle"></param>
        /// <returns></returns>
        public IPSNode FindNode(Guid objectGuid, int projectHandle)
        {
            // The true argument is handed through to IProjectStructure.FindNode unchanged, and a
            // null result propagates to callers, several of which test for it.
            return GetProjectStructure(projectHandle).FindNode(objectGuid, true);
        }

        /// <summary>
        /// 取得node所属的Contorller，也就是向上找最顶层的PSNode
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public IPSNode GetControllerNode(IPSNode node)
        {
            // A null node gives null, so callers such as GetRootController can chain on the result
            // with ?. directly.
            if (node == null)
                return null;

            var parentNode = node;
            // Climbs until a node has no parent. A node that is already at the top is returned as
            // itself. For example, a module under a coupler under a controller resolves to the
            // controller node.
            while (parentNode.ParentNode != null)
            {
                parentNode = parentNode.ParentNode;
            }
            return parentNode;
        }

        /// <summary>
        /// 取得object所属的Contorller，也就是向上找最顶层的PSNode
        /// </summary>
        /// <param name="guid"></param>
        /// <param name="projectHandle"></param>
        /// <returns></returns>
        public IDeviceObject GetRootController(Guid guid, int projectHandle)
        {
            IPSNode node = FindNode(guid, projectHandle);
            // Gives null when the guid is not found or when the top node's object is not an
            // IDeviceObject.
            return GetControllerNode(node)?.GetObject(false) as IDeviceObject;
        }

        /// <summary>
        /// 取得node的parent node  controller的guid
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public Guid GetControllerGuid(IPSNode node)
        {
            IPSNode psNode = GetControllerNode(node);
            // Guid.Empty signals that no node was given or found.
            if (psNode != null)
            {
                return psNode.ObjectGuid;
            }
            else
                return Guid.Empty;
        }

        /// <summary>
        /// 根据目标objectGuid取parent controller guid
        /// </summary>
        /// <param name="guid"> objGuid</param>
        /// <param name="projectHandle">project handle</param>
        /// <returns></returns>
        public Guid GetRootControllerGuid(Guid guid, int projectHandle)
        {
            // Any exception from the lookup, for example from an unresolved project handle, is
            // turned into Guid.Empty, so callers cannot tell a failure apart from a missing node.
            try
            {
                IPSNode node = FindNode(guid, projectHandle);
                return GetControllerGuid(node);
            }
            catch
            {
                return Guid.Empty;
            }
        }

        #region Get children of PSNode

        /// <summary>
        /// 获取当前Project Handle
        /// </summary>
        /// <returns></returns>
        public int GetCurrentProjectHandle()
        {
            // Returns -1 when no project is open. The other methods here read -1 as "use the
            // current project", so they then get -1 again.
            if (APEnvironment.Engine.Projects.PrimaryProject == null)
                return -1;
            return APEnvironment.Engine.Projects.PrimaryProject.Handle;
        }

        /// <summary>
        /// 从目标节点Node逐层向下搜索，加入List中
        /// </summary>
        /// <param name="childList"></param>
        /// <param name="parentNode"></param>
        /// <param name="parentLevel"></param>
        /// <param name="level2Match"></param>
        private void GetChildren<T>(ref List<IPSNode> childList, IPSNode parentNode, int parentLevel, int level2Match)
        {
            // Levels are counted from the starting node, which is level 0. With level2Match = 1
            // only direct children are tested. With level2Match = 2 the method recurses once and
            // tests grandchildren. A level2Match of 0 or less adds nothing.
            var curLevel = parentLevel + 1;
            if (curLevel == level2Match)
            {
                // Only nodes at the target level are filtered by T. Nodes at shallower levels are
                // walked through whatever their type.
                foreach (var child in parentNode.GetNodes())
                {
                    if (typeof(T).IsAssignableFrom(child.ObjectType))
                        childList.Add(child);
                }
            }
            else if (curLevel < level2Match)  //递归
            {
                foreach (IPSNode childNode in parentNode.GetNodes())
                {
                    GetChildren<T>(ref childList, childNode, curLevel, level2Match);
                }
            }
        }

        /// <summary>
        /// 取得所有node
        /// </summary>
        /// <param name="parentNode"></param>
        /// <param name="level2Match"></param>
        public IList<IPSNode> GetChildren<T>(IPSNode parentNode, int level2Match)
        {
            List<IPSNode> nodeList = new List<IPSNode>();
            // Starts at level 0 so that level2Match counts generations below parentNode. The list
            // is filled in place through the ref parameter, which the recursion shares.
            GetChildren<T>(ref nodeList, parentNode, 0, level2Match);
            return nodeList;
        }

        /// <summary>
        /// 取得所有后代节点
        /// </summary>
        /// <param name="parentNode"></param>
        /// <returns></returns>
        public IList<IPSNode> GetAllChildren<T>(IPSNode parentNode)
        {
            List<IPSNode> nodeList = new List<IPSNode>();
            if (parentNode == null)
                return nodeList;

            // Walks in pre-order: a matching child comes before its own descendants. The subtree
            // of a child that does not match T is still searched, and null children are skipped
            // together with their subtrees.
            foreach (var child in parentNode.GetNodes())
            {
                if (child != null)
                {
                    if (typeof(T).IsAssignableFrom(child.ObjectType))
                    {
                        nodeList.Add(child);
                    }
                    nodeList.AddRange(GetAllChildren<T>(child));
                }
            }
            return nodeList;
        }

        /// <summary>
        /// 取得所有后代节点，倒序排列（用于需要保证先复制完子节点再复制父节点的时候）
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="parentGuid"></param>
        /// <returns></returns>
        public IList<IPSNode> GetAllChildrenReverse<T>(int projectHandle, Guid parentGuid)
        {
            var parentNode = FindNode(parentGuid, projectHandle);
            if (parentNode == null)
                return new List<IPSNode>();

            List<Tuple<int, IPSNode>> childListWithLevel = new List<Tuple<int, IPSNode>>();
            GetChildrenWithLayer<T>(ref childListWithLevel, parentNode, 0);
            // Deeper nodes come first. LINQ's OrderByDescending is stable, so nodes at the same
            // depth keep their pre-order position. Example: A at depth 1 with child A1 at depth 2,
            // then B at depth 1, gives [(1,A),(2,A1),(1,B)], which becomes [A1, A, B].
            return childListWithLevel.OrderByDescending(child => child.Item1).Select(child => child.Item2).ToList();
        }

        /// <summary>
        /// 获取所有子Node，并带上一级层数标记
        /// </summary>
        /// <param name="childListWithLevel"></param>
        /// <param name="parentNode"></param>
        /// <param name="parentLevel"></param>
        private void GetChildrenWithLayer<T>(ref List<Tuple<int, IPSNode>> childListWithLevel, IPSNode parentNode, int parentLevel)
        {
            // Get all child nodes and their levels
            var curLevel = parentLevel + 1;
            // Unlike the other recursions in this class, this one tolerates GetNodes returning
            // null or an empty array. Every child is recursed into, whether or not it matches T.
            var childNodes = parentNode.GetNodes();
            if (childNodes == null || childNodes.Length == 0)
                return;
            foreach (var childNode in childNodes)
            {
                if (typeof(T).IsAssignableFrom(childNode.ObjectType))
                {
                    childListWithLevel.Add(new Tuple<int, IPSNode>(curLevel, childNode));
                }
                GetChildrenWithLayer<T>(ref childListWithLevel, childNode, curLevel);
            }
        }

        public IList<IPSNode> GetAllNodes(Guid parentGuid)
        {
            // Always looks in the primary project. A guid that is not found gives an empty list
            // rather than null.
            var parentNode = FindNode(parentGuid);
            if (parentNode == null)
                return new List<IPSNode>();
            return GetAllNodes(parentNode);
        }

        public IList<IPSNode> GetAllNodes(IPSNode parentNode)
        {
            var nodeList = GetAllChildNodes(parentNode);
            // The parent is appended last, after all of its descendants in pre-order. Example: a
            // root R with children C1 (which has child D) and C2 gives [C1, D, C2, R].
            nodeList.Add(parentNode);
            return nodeList;
        }

        private IList<IPSNode> GetAllChildNodes(IPSNode parentNode)
        {
            var nodeList = new List<IPSNode>();
            // No null or type filtering takes place here, so every descendant is collected.
            foreach (var node in parentNode.GetNodes())
            {
                nodeList.Add(node);
                nodeList.AddRange(GetAllChildNodes(node));
            }
            return nodeList;
        }

        /// <summary>
        /// 取得所有后代节点
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="parentGuid"></param>
        /// <returns></returns>
        public IList<IPSNode> GetAllChildren<T>(int projectHandle, Guid parentGuid)
        {
            var parentNode = FindNode(parentGuid, projectHandle);
            if (parentNode == null)
                return new List<IPSNode>();

            // Delegates to the node overload, so matching and traversal order are the same as
            // there.
            return GetAllChildren<T>(parentNode);
        }

        public IList<IPSNode> GetSortedChildren(IPSNode parentNode)
        {
            if (parentNode == null)
                return new List<IPSNode>();
            // Sorts by each node's Index rather than by the order GetNodes returns, which makes
            // every "first match" search below depend on Index order.
            return parentNode.GetNodes().OrderBy(node => node.Index).ToList();
        }

        /// <summary>
        /// 获取直接子节点
        /// </summary>
        /// <returns></returns>
        public IList<IPSNode> GetChildren(int projectHandle, Guid parentGuid)
        {
            var parentNode = FindNode(parentGuid, projectHandle);
            if (parentNode == null)
                return new List<IPSNode>();

            // Returns direct children only, in GetNodes order and unsorted.
            return parentNode.GetNodes().ToList();
        }

        /// <summary>
        /// 获取排序的子节点
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="parentGuid"></param>
        /// <returns></returns>
        public IList<IPSNode> GetSortedChildren(int projectHandle, Guid parentGuid)
        {
            var parentNode = FindNode(parentGuid, projectHandle);
            // A null parent, because the guid was not found, falls through to an empty list in the
            // node overload.
            return GetSortedChildren(parentNode);
        }

        /// <summary>
        /// A node matches only when three things hold: its meta stub exists, its type is a device
        /// object, and it carries a device property whose identification IsSameDevice accepts with
        /// false as the third argument. The version check applies IsCompatibleDevice to the node's
        /// own identification, not to deviceId.
        /// </summary>
        private bool IsMatchedNode(IPSNode node, IDeviceIdentification deviceId, bool bCheckVersion)
        {
            IMetaObjectStub stub = ObjectManager.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            if (stub == null)
                return false;
            if (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                return false;

            IDeviceProperty devProps = stub.GetProperty(TypeGuidConstants.GUID_DEVICE_PROPERTY) as IDeviceProperty;
            if (devProps == null)
                return false;
            if (!DeviceTypeHelper.Instance.IsSameDevice(devProps.DeviceIdentification, deviceId, false))
                return false;
            // With bCheckVersion false the result rests on the identification comparison alone.
            return bCheckVersion ? APEnvironment.DiaDeviceRepo.IsCompatibleDevice(devProps.DeviceIdentification) : true;
        }

        /// <summary>
        /// Same stub and device property checks as IsMatchedNode, but the comparison is looser.
        /// Type must be equal, then both identifications are reduced through
        /// Utility.GetCompatibleId, and the node matches only when both reductions succeed and the
        /// results are equal, ignoring case.
        /// </summary>
        private bool IsMatchedCompatibleNode(IPSNode node, IDeviceIdentification deviceId)
        {
            IMetaObjectStub stub = ObjectManager.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            if (stub == null)
                return false;
            if (!typeof(IDeviceObject).IsAssignableFrom(stub.ObjectType))
                return false;

            IDeviceProperty devProps = stub.GetProperty(TypeGuidConstants.GUID_DEVICE_PROPERTY) as IDeviceProperty;
            if (devProps == null)
                return false;
            if (!devProps.DeviceIdentification.Type.Equals(deviceId.Type))
                return false;
            string strId, strTargetId;
            bool bOk1 = Utility.GetCompatibleId(devProps.DeviceIdentification.Id, devProps.DeviceIdentification.Version, false, out strId);
            bool bOk2 = Utility.GetCompatibleId(deviceId.Id, deviceId.Version, false, out strTargetId);
            // If either GetCompatibleId call fails, the node never matches. That also keeps a null
            // strId from reaching Equals.
            return bOk1 && bOk2 && strId.Equals(strTargetId, StringComparison.InvariantCultureIgnoreCase);
        }

        public IList<IPSNode> FindChildren(int projectHandle, Guid parentGuid, IDeviceIdentification deviceId)
        {
            // The default checks the version, so any child that fails IsCompatibleDevice is
            // excluded.
            return FindChildren(projectHandle, parentGuid, deviceId, true);
        }

        public IList<IPSNode> FindChildren(int projectHandle, Guid parentGuid, IDeviceIdentification deviceId, bool bCheckVersion)
        {
            List<IPSNode> nodeRets = new List<IPSNode>();
            // Searches direct children only, in Index order, so the result list is sorted by Index
            // as well.
            var children = GetSortedChildren(projectHandle, parentGuid);
            foreach (var child in children)
            {
                if (IsMatchedNode(child, deviceId, bCheckVersion))
                {
                    nodeRets.Add(child);
                }
            }
            return nodeRets;
        }

        public IPSNode FindChildNode(int projectHandle, Guid parentGuid, IDeviceIdentification deviceId)
        {
            return FindChildNode(projectHandle, parentGuid, deviceId, true);
        }

        public IPSNode FindChildNode(int projectHandle, Guid parentGuid, IDeviceIdentification deviceId, bool bCheckVersion)
        {
            // Returns the lowest-Index direct child that matches, or null when none does or the
            // parent is not found.
            var children = GetSortedChildren(projectHandle, parentGuid);
            foreach (var child in children)
            {
                if (IsMatchedNode(child, deviceId, bCheckVersion))
                {
                    return child;
                }
            }
            return null;
        }

        /// <summary>
        /// 搜索目标子节点，支持配置中偶尔出现的递归（例如Display2搜索MH_Drive型号节点）
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="parentGuid"></param>
        /// <param name="deviceId"></param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        public IPSNode FindChildNode(int projectHandle, Guid parentGuid,
            IDeviceIdentification deviceId, bool recursive, bool bCheckVersion)
        {
            // The search is depth-first. Each child is tested, then its whole subtree when
            // recursive is set, before the next sibling is looked at. The result is therefore the
            // first match in Index-ordered pre-order, not the shallowest one.
            var children = GetSortedChildren(projectHandle, parentGuid);
            foreach (var child in children)
            {
                if (IsMatchedNode(child, deviceId, bCheckVersion))
                {
                    return child;
                }

                if (recursive)
                {
                    // The recursive call resolves child.ObjectGuid through FindNode again, using
                    // the same project handle.
                    IPSNode subnode = FindChildNode(projectHandle, child.ObjectGuid, deviceId, recursive, bCheckVersion);
                    if (subnode != null)
                    {
                        return subnode;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// 搜索目标子节点，支持配置中偶尔出现的递归（例如Display2搜索MH_Drive型号节点）
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="parentGuid"></param>
        /// <param name="deviceId"></param>
        /// <param name="recursive"></param>
        /// <returns></returns>
        public IPSNode FindCompatibleChildNode(int projectHandle, Guid parentGuid,
            IDeviceIdentification deviceId, bool recursive)
        {
            // Walks the tree in the same depth-first, Index-ordered way as FindChildNode, but
            // matches through IsMatchedCompatibleNode, with no version check.
            var children = GetSortedChildren(projectHandle, parentGuid);
            foreach (var child in children)
            {
                if (IsMatchedCompatibleNode(child, deviceId))
                {
                    return child;
                }
                if (recursive)
                {
                    IPSNode subnode = FindCompatibleChildNode(projectHandle, child.ObjectGuid, deviceId, recursive);
                    if (subnode != null)
                    {
                        return subnode;
                    }
                }
            }
            return null;
        }

        public bool IsChild(int projectHandle, Guid parentGuid, Guid childGuid)
        {
            var childNode = FindNode(childGuid, projectHandle);
            // Tests direct parenthood only, so a grandchild gives false. A guid that is not found,
            // or a top-level node, also gives false.
            if (childNode == null || childNode.ParentNode == null)
                return false;

            return childNode.ParentNode.ObjectGuid.Equals(parentGuid);
        }
        #endregion


        public bool RemoveNode(Guid guid)
        {
            // A guid that does not resolve in the primary project counts as already removed, so
            // the method reports success.
            var node = FindNode(guid);
            if (node == null)  //already removed
                return true;

            // This is the removed node's own object. It is used to pick how the removal is done,
            // and also in the finally block.
            IDeviceObject8 parentDevObj = node.GetObject(false) as IDeviceObject8;  //获取parent device处于read only或者read write并不重要

            bool bOk = false;
            try
            {
                // Slot devices are emptied through UnplugDeviceFromSlot with the node's own guid.
                // Every other object, including a null one, is removed through node.Remove.
                if (!(parentDevObj is ISlotDeviceObject))
                    node.Remove();
                else
                    parentDevObj.UnplugDeviceFromSlot(guid);
                // bOk is set only after the removal call returns without throwing, so the finally
                // block can pass the real outcome on.
                bOk = true;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                // Runs on both the success path and the failure path. When the object's meta
                // object is flagged for modification, it is handed back to the object manager with
                // the outcome flag.
                if (parentDevObj != null && parentDevObj.MetaObject.IsToModify)  //使DevObj状态为modified
                    APEnvironment.ObjectMgr.SetObject(parentDevObj.MetaObject, bOk, null);
            }
        }
        public IList<IPSNode> GetRootNodes()
        {
            IProjectStructure projectStructure = GetProjectStructure(GetCurrentProjectHandle());
            // Returns the top-level nodes of the primary project.
            return projectStructure.GetNodes().ToList();
        }

        /// <summary>
        /// 取得所有的controller节点
        /// </summary>
        /// <returns></returns>
        public IList<IPSNode> GetAllControllerNodes()
        {
            IList<IPSNode> nodeRets = new List<IPSNode>();
            IProjectStructure projectStructure = GetProjectStructure(GetCurrentProjectHandle());
            IPSNode[] nodes = projectStructure.GetNodes();
            if (nodes == null)
                return nodeRets;

            foreach (var node in nodes)
            {
                // Keeps only top-level nodes whose object type is a device object, so top-level
                // nodes of other types are left out.
                if (typeof(IDeviceObject).IsAssignableFrom(node.ObjectType))
                {
                    nodeRets.Add(node);
                }
            }
            return nodeRets;
        }

        public bool MoveNode(Guid objectGuid, Guid parentGuid, int index)
        {
            try
            {
                // Works on the primary project and places the object at the given index under
                // parentGuid. Any exception is reported as false.
                ObjectManager.MoveObject(GetCurrentProjectHandle(), objectGuid, parentGuid, index);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool MoveNode(Guid objectGuid, Guid parentGuid)
        {
            try
            {
                // The node is serialized before it is removed, because after RemoveNode the guid
                // no longer resolves and nothing could be copied. A failed removal ends the move
                // without a paste; a failed paste (false) puts the node back under its old parent.
                Guid oldParentGuid = FindNode(objectGuid)?.ParentNode?.ObjectGuid ?? Guid.Empty;
                var stream = MemStreamHelper.Instance.CopyToStream(new List<Guid>() { objectGuid });
                // RemoveNode also returns true when the guid no longer resolves, so a missing node
                // does not stop the paste below.
                if (!RemoveNode(objectGuid))
                    return false;
                if (MemStreamHelper.Instance.PasteFromStream(stream, parentGuid, null, null))
                    return true;
                // The result of this restoring paste is ignored. The move is reported as failed
                // either way.
                MemStreamHelper.Instance.PasteFromStream(stream, oldParentGuid, null, null);
                return false;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public bool ExistsObject(int projectHandle, Guid objGuid)
        {
            // A project handle of -1 is replaced by the primary project's handle before the
            // existence check.
            return ObjectManager.ExistsObject(
                projectHandle == -1 ? GetCurrentProjectHandle() : projectHandle, objGuid);
        }

        #region 递归寻找Objcet
        public bool ExistsChildObject(int projectHandle, Guid objectGuid, IDeviceIdentification deviceId)
        {
            // Returns true if this node or any of its descendants matches deviceId. A guid that is
            // not found gives false.
            IPSNode node = FindNode(objectGuid, projectHandle);

            if (node == null)
                return false;

            if (node.GetNodes().Any())
            {
                // Descendants are searched depth-first before the node itself, and the first match
                // ends the search. Each child is looked up again by its guid.
                foreach (var childNode in node.GetNodes())
                {
                    if (ExistsChildObject(projectHandle, childNode.ObjectGuid, deviceId))
                        return true;
                }
            }
            // The node's own project handle is used, so the stub lookup agrees with FindNode above.
            IMetaObjectStub metaStub = ObjectManager.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
            if (metaStub == null)
                return false;

            IDeviceProperty devProps = metaStub.GetProperty(TypeGuidConstants.GUID_DEVICE_PROPERTY) as IDeviceProperty;
            if (devProps == null)
                return false;

            // This uses the two-argument IsSameDevice, and no object-type or version check is
            // made, unlike IsMatchedNode.
            return DeviceTypeHelper.Instance.IsSameDevice(deviceId, devProps.DeviceIdentification);
        }
        #endregion

        public ISVNode GetSelectedNode()
        {
            if (APEnvironment.Engine.Frame == null)
                return null;

            // Only the first view that implements INavigatorControl and has the device-structure
            // persistence guid is consulted. The method returns from inside the loop whether or
            // not that view has a selection.
            foreach (var view in APEnvironment.Engine.Frame.GetViews())
            {
                if (view is INavigatorControl && ((INavigatorControl)view).PersistenceGuid == TypeGuidConstants.GUID_DEV_STRUCT_VIEW_GUID)
                {
                    INavigatorControl deviceNavi = view as INavigatorControl;
                    if (!deviceNavi.SelectedSVNodes.Any())
                        return null;
                    // Gives the first selected structured-view node. If nothing is selected, the
                    // check above has already returned null.
                    return deviceNavi.SelectedSVNodes.FirstOrDefault();
                }
            }
            return null;
        }

        /// <summary>
        /// 取得第一个空Slot;
        /// 如果没有， 返回-1
        /// </summary>
        /// <param name="parentNode"></param>
        /// <returns></returns>
        public int GetFirstEmptySlot(IPSNode parentNode)
        {
            // Returns -1 when no parent is given, or when no child qualifies.
            if (parentNode == null)
                return -1;

            // Takes the device-object children exactly one level below the parent and keeps those
            // whose object's identification has Type 0 and an Id equal to "0000 0000", ignoring
            // case. It returns the Index of the first one in GetChildren order.
            var emptySlot = APEnvironment.PSHelper.GetChildren<IDeviceObject>(parentNode, 1)
                .Select(node => new { node = node, devObj = node.GetObject(false).MetaObject.Object as IDeviceObject })
                .Where(a => a.devObj != null && a.devObj.DeviceIdentification.Type == 0
                &&
                a.devObj.DeviceIdentification.Id.Equals("0000 0000", StringComparison.InvariantCultureIgnoreCase)).Select(a => a.node).FirstOrDefault();
            if (emptySlot == null)
                return -1;

            return emptySlot.Index;
        }

        public string GetNodeName(int projectHandle, Guid objGuid)
        {
            try
            {
                // -1 means the current project. Any exception during the lookup leaves the name as
                // an empty string.
                if (projectHandle == -1)
                    projectHandle = GetCurrentProjectHandle();
                var stub = APEnvironment.ObjectMgr.GetMetaObjectStub(projectHandle, objGuid);
                if (stub != null)
                {
                    return stub.Name;
                }
            }
            catch (Exception)
            {
            }
            return string.Empty;
        }

        public bool TrySetSelectedNode(Guid ObjectGuid, INavigatorControl deviceNavi, out ISVNode parentNode)
        {
            parentNode = null;
            // Always uses the primary project, read without a null check.
            int nProjHandle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            var svRootNode = APEnvironment.ObjectMgr.GetStructuredView(nProjHandle, new Guid("{D9B2B2CC-EA99-4c3b-AA42-1E5C49E65B84}"));
            if (svRootNode == null)
                return false;
            // Without a navigator control nothing is selected and the method returns false, even
            // when the node exists.
            if (deviceNavi != null)
            {
                ISVNode childNode = svRootNode.GetNode(ObjectGuid);
                if (childNode != null)
                {
                    // The out value receives the node found for ObjectGuid itself, the same node
                    // that becomes the selection.
                    parentNode = svRootNode.GetNode(ObjectGuid);
                    deviceNavi.SelectedSVNodes = new ISVNode[] { childNode };
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 获取object所属的application
        /// </summary>
        /// <param name="nProjectHandle"></param>
        /// <param name="objectGuid"></param>
        /// <returns></returns>
        public bool TryGetLogicalApplication(int nProjectHandle, Guid objectGuid, out Guid appGuid)
        {
            appGuid = Guid.Empty;
            var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, objectGuid);
            // The check starts with the object itself, so an application object returns its own
            // guid. It then climbs through ParentObjectGuid. The walk stops when the parent guid
            // is empty or a stub cannot be found.
            while (metaStub != null)
            {
                if (typeof(IApplicationObject).IsAssignableFrom(metaStub.ObjectType))
                {
                    appGuid = metaStub.ObjectGuid;
                    return true;
                }

                //go to parent node
                if (metaStub.ParentObjectGuid == Guid.Empty)
                    break;

                metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, metaStub.ParentObjectGuid);
            }
            return false;
        }

        public Guid GetApplicationLibMan(int nProjectHandle, Guid applicationObjectGuid)
        {
            var metaStub = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, applicationObjectGuid);
            // Looks only at direct sub-objects, in SubObjectGuids order, and returns the first
            // library-manager object. If there is none, the result is Guid.Empty.
            foreach (var childGuid in metaStub.SubObjectGuids)
            {
                var child = APEnvironment.ObjectMgr.GetMetaObjectStub(nProjectHandle, childGuid);
                if (typeof(ILibManObject).IsAssignableFrom(child.ObjectType))
                {
                    return childGuid;
                }
            }

            return Guid.Empty;
        }

        /// <summary>
        /// A static field initializer creates the instance once, before the class's static members
        /// are first used. Instance reads this field.
        /// </summary>
        static ProjectStructureHelper _instance = new ProjectStructureHelper();
    }
}
