/*
 * Holds the shared state of one device update request: services, the node tree from its root,
 * device identifiers, and the device updates collected.
 */
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface
{
    public interface IDeviceUpdateRequestParameter
    {
        ICommonServiceProvider CommonServiceProvider { get; }
        IDeviceUpdateFactory DeviceUpdateFactory { get; }
        IPSNode RootNode { get; }
        /// <summary>
        /// Only the current node, identifiers, controller and the three update references are
        /// settable; the collections have no setters, so only their contents change.
        /// </summary>
        IPSNode CurrentNode { get; set; }

        Dictionary<IPSNode, List<IPSNode>> ChildrenNodes { get; }
        IDeviceIdentification RootNewDeviceId { get; }
        IList<IDeviceIdentification> DeviceIdentificationList { get; set; }
        IDeviceIdentification ControllerId { get; set; }

        Interface.IDeviceUpdate RootDeviceUpdate { get; set; }
        Interface.IDeviceUpdate ParentDeviceUpdate { get; set; }
        Interface.IDeviceUpdate CurrentDeviceUpdate { get; set; }
        List<Interface.IDeviceUpdate> DeviceUpdateList { get; }
    }
}
