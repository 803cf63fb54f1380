namespace CodeBase.Extensions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PELTELOR.ElreVia.Core.Objects;
    using NetExtensions;

    /// <summary>
    /// Extensions of <see cref="IPSNode"/>.
    /// </summary>
    public static class PSNodeExtension
    {
        /// <summary>
        /// By default walks include the start node and stop at the host PLC device.
        /// </summary>
        internal const CodeObject.ParentOptions DefaultParentOptions = CodeObject.ParentOptions.IncludeStartNode | CodeObject.ParentOptions.UntilHostDevice;

        /// <summary>
        /// Gets the project object by specified node as <see cref="IPSNode"/>.
        /// </summary>
        /// <typeparam name="T">The type of project object.</typeparam>
        /// <param name="node">The node to look up for.</param>
        /// <param name="isToModify"><c>true</c> if the object should be opened in modify mode.</param>
        /// <returns>Object, <c>null</c> if <paramref name="node"/> does not point to an object.</returns>
        public static T GetObject<T>(this IPSNode node, bool isToModify) where T : class
        {
            // A direct cast, so an object of another type throws InvalidCastException; a null
            // object gives null.
            return (T)node.GetObject(isToModify);
        }

        /// <summary>
        /// Converts this node to a IMetaObjectStub.
        /// None that the original node can be a IMetaObjectStub.
        /// </summary>
        /// <param name="node">The input node.</param>
        /// <returns>The converted metaobject stub.</returns>
        [Obsolete("Old API. Use CodeObject.Stubber.ToStub().")]
        public static IMetaObjectStub ToMetaObjectStub(this IPSNode node)
        {
            return SystemInstances.ObjectMgr.GetMetaObjectStub(node.ProjectHandle, node.ObjectGuid);
        }

        /// <summary>
        /// Gets all the ancestor nodes of the specified start node to the root node.
        /// </summary>
        /// <param name="startNode">The start node. (can be null)</param>
        /// <param name="parentOptions">Specifies if the start node and all application ancestors should be included and/or if the host device should be the end node.</param>
        /// <returns>The ancestor nodes or an empty enumerable if the starting node is null.</returns>
        public static IEnumerable<IPSNode> GetAncestors(this IPSNode startNode, CodeObject.ParentOptions parentOptions = DefaultParentOptions)
        {
            if (startNode == null)
            {
                yield break;
            }

            // Flags are tested by masking, so any combination of options may be passed.
            var includeStartNode = (parentOptions & CodeObject.ParentOptions.IncludeStartNode) > 0;
            var untilHostDevice = (parentOptions & CodeObject.ParentOptions.UntilHostDevice) > 0;

            if (includeStartNode)
            {
                yield return startNode;
            }

            // The PLC device is yielded first when it is included, and the walk stops there
            // instead of climbing above it.
            if (untilHostDevice && CodeObject.Devicer.IsPlcDevice(startNode.GetObject(false) as PELTELOR.ElreVia.DeviceObject.IDeviceObject))
            {
                yield break;
            }

            // Each parent is itself the start of the next step, so IncludeStartNode is forced on
            // while the other options are kept.
            var nextParentOptions = CodeObject.ParentOptions.IncludeStartNode | parentOptions;
            foreach (var parent in GetAncestors(startNode.ParentNode, nextParentOptions))
            {
                yield return parent;
            }
        }

        /// <summary>
        /// Gets all the descendant nodes.
        /// </summary>
        /// <param name="startNode">The start node.</param>
        /// <param name="parentOptions">The parent options.</param>
        /// <returns>The descendant nodes.</returns>
        public static IEnumerable<IPSNode> GetDescendants(this IPSNode startNode, CodeObject.ParentOptions parentOptions = DefaultParentOptions)
        {
            // The predicate accepts every node, so the whole subtree is returned within the parent
            // options.
            return GetDescendants(startNode, s => true, parentOptions);
        }

        /// <summary>
        /// Gets all the descendant nodes.
        /// </summary>
        /// <param name="startNode">The start node.</param>
        /// <param name="includeNode">The desired predicate if needs to continue, even for parents / non-matched descendants.</param>
        /// <param name="parentOptions">The parent options.</param>
        /// <returns>The descendant nodes.</returns>
        public static IEnumerable<IPSNode> GetDescendants(this IPSNode startNode, Func<IPSNode, bool> includeNode, CodeObject.ParentOptions parentOptions = DefaultParentOptions)
        {
            // Checked before the null start node, so a null predicate throws even when there is
            // nothing to walk.
            includeNode.RequireArgNotNull("includeNode");

            if (startNode == null)
            {
                yield break;
            }

            var includeStartNode = (parentOptions & CodeObject.ParentOptions.IncludeStartNode) > 0;
            var untilHostDevice = (parentOptions & CodeObject.ParentOptions.UntilHostDevice) > 0;

            if (includeStartNode)
            {
                // A rejected node cuts off its whole subtree, and none of its descendants are
                // visited.
                if (!includeNode(startNode))
                {
                    yield break;
                }

                yield return startNode;
            }

            // Children are always yielded themselves, so IncludeStartNode applies only at the
            // first level.
            var nextParentOptions = CodeObject.ParentOptions.IncludeStartNode | parentOptions;
            // Null children are skipped; with UntilHostDevice, a child that is a PLC device is
            // left out together with everything under it.
            var children = startNode.GetNodes().Where(n => n != null).Where(n => !untilHostDevice || !CodeObject.Devicer.IsPlcDevice(n.GetObject(false) as PELTELOR.ElreVia.DeviceObject.IDeviceObject)).SelectMany(child => child.GetDescendants(includeNode, nextParentOptions));
            foreach (var child in children)
            {
                yield return child;
            }
        }

        /// <summary>
        /// Identifies if this node is a meta object stub and its object type matches with some specified object type.
        /// </summary>
        /// <typeparam name="TObject">The expected object type.</typeparam>
        /// <param name="node">The node to identify.</param>
        /// <returns><c>True</c> if the node is a meta object stub and is type matched.</returns>
        public static bool IsType<TObject>(this IPSNode node)
        {
            // Works from the node's object type without loading the object; a null node gives
            // false.
            return node != null && typeof(TObject).IsAssignableFrom(node.ObjectType);
        }
    }
}
