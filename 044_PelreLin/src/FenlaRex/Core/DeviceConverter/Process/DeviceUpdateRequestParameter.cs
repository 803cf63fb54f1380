// Written for this build: the device converter's own missing request parameter (not shipped), with only what its callers use.
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.Process
{
    /// <summary>
    /// The state shared by the steps of one request: the fixed inputs, the cursors of the tree
    /// walk, and the list of updates built so far (it begins with the request's earlier entries).
    /// </summary>
    internal class DeviceUpdateRequestParameter : IDeviceUpdateRequestParameter
    {
        public DeviceUpdateRequestParameter(ICommonServiceProvider serviceProvider, IDeviceUpdateFactory factory,
            IPSNode rootNode, IDeviceIdentification rootNewDeviceId, IEnumerable<IDeviceUpdate> earlierUpdates)
        {
            CommonServiceProvider = serviceProvider;
            DeviceUpdateFactory = factory;
            RootNode = rootNode;
            CurrentNode = rootNode;
            RootNewDeviceId = rootNewDeviceId;
            DeviceUpdateList = new List<IDeviceUpdate>(earlierUpdates ?? new IDeviceUpdate[0]);
            ChildrenNodes = new Dictionary<IPSNode, List<IPSNode>>();
            AddChildren(rootNode);
        }

        public ICommonServiceProvider CommonServiceProvider { get; }
        public IDeviceUpdateFactory DeviceUpdateFactory { get; }
        public IPSNode RootNode { get; }
        public IPSNode CurrentNode { get; set; }
        public Dictionary<IPSNode, List<IPSNode>> ChildrenNodes { get; }
        public IDeviceIdentification RootNewDeviceId { get; }
        public IList<IDeviceIdentification> DeviceIdentificationList { get; set; }
        public IDeviceIdentification ControllerId { get; set; }
        public IDeviceUpdate RootDeviceUpdate { get; set; }
        public IDeviceUpdate ParentDeviceUpdate { get; set; }
        public IDeviceUpdate CurrentDeviceUpdate { get; set; }
        public List<IDeviceUpdate> DeviceUpdateList { get; }

        private void AddChildren(IPSNode node)
        {
            if (node == null || ChildrenNodes.ContainsKey(node))
            {
                return;
            }
            var children = new List<IPSNode>(CommonServiceProvider.ProjectStructureHelperInstance.GetSortedChildren(node));
            ChildrenNodes.Add(node, children);
            foreach (var child in children)
            {
                AddChildren(child);
            }
        }
    }
}
