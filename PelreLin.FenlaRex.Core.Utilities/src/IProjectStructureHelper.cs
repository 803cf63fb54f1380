// Written for this build: the family's utility interface (not shipped), with the members its callers use.
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
namespace PelreLin.FenlaRex.Core.Utilities
{
    /// <summary>Finds and moves nodes of the project structure (controllers, children, selection).</summary>
    public interface IProjectStructureHelper
    {
        IPSNode FindNode(Guid objectGuid);
        IPSNode FindNode(Guid objectGuid, int projectHandle);
        IPSNode GetControllerNode(IPSNode node);
        IDeviceObject GetRootController(Guid guid, int projectHandle = -1);
        Guid GetControllerGuid(IPSNode node);
        Guid GetRootControllerGuid(Guid guid, int projectHandle);
        int GetCurrentProjectHandle();
        IList<IPSNode> GetChildren<T>(IPSNode parentNode, int level2Match);
        IList<IPSNode> GetAllChildren<T>(IPSNode parentNode);
        IList<IPSNode> GetAllChildrenReverse<T>(int projectHandle, Guid parentGuid);
        IList<IPSNode> GetAllNodes(Guid parentGuid);
        IList<IPSNode> GetAllNodes(IPSNode parentNode);
        IList<IPSNode> GetAllChildren<T>(int projectHandle, Guid parentGuid);
        IList<IPSNode> GetSortedChildren(IPSNode parentNode);
        IList<IPSNode> GetChildren(int projectHandle, Guid parentGuid);
        IList<IPSNode> GetSortedChildren(int projectHandle, Guid parentGuid);
        IList<IPSNode> FindChildren(int projectHandle, Guid parentGuid, IDeviceIdentification deviceId);
        IList<IPSNode> FindChildren(int projectHandle, Guid parentGuid, IDeviceIdentification deviceId, bool bCheckVersion);
        IPSNode FindChildNode(int projectHandle, Guid parentGuid, IDeviceIdentification deviceId);
        IPSNode FindChildNode(int projectHandle, Guid parentGuid, IDeviceIdentification deviceId, bool bCheckVersion);
        IPSNode FindChildNode(int projectHandle, Guid parentGuid, IDeviceIdentification deviceId, bool recursive, bool bCheckVersion);
        IPSNode FindCompatibleChildNode(int projectHandle, Guid parentGuid, IDeviceIdentification deviceId, bool recursive);
        bool RemoveNode(Guid guid);
        IList<IPSNode> GetRootNodes();
        IList<IPSNode> GetAllControllerNodes();
        bool MoveNode(Guid objectGuid, Guid parentGuid, int index);
        bool MoveNode(Guid objectGuid, Guid parentGuid);
        bool ExistsObject(int projectHandle, Guid objGuid);
        bool ExistsChildObject(int projectHandle, Guid objectGuid, IDeviceIdentification deviceId);
        ISVNode GetSelectedNode();
        int GetFirstEmptySlot(IPSNode parentNode);
        string GetNodeName(int projectHandle, Guid objGuid);
        Guid GetApplicationLibMan(int nProjectHandle, Guid applicationObjectGuid);
    }
}
