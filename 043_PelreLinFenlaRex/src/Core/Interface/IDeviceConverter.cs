using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Device Converter Interface
    /// </summary>
    public interface IDeviceConverter
    {
        /// <summary>
        /// Parameter converter interface
        /// </summary>
        IParameterConverter ParamConverter { get; }

        /// <summary>
        /// This function is to just prepare the list on which device to update. It will not release
        /// any update action.
        /// </summary>
        /// <param name="isUpdateAll"></param>
        /// <param name="projectHandle"></param>
        /// <param name="objGuid"></param>
        /// <param name="newDeviceId"></param>
        /// <returns></returns>
        IDeviceUpdateRequest PrepareUpdateList(bool isUpdateAll, int projectHandle, IDeviceIdentification newDeviceId,
            Guid objGuid);

        /// <summary>
        /// This function is to just prepare the list on which device to update. It will not release
        /// any update action.
        /// </summary>
        /// <param name="isUpdateAll"></param>
        /// <param name="projectHandle"></param>
        /// <param name="newDeviceId"></param>
        /// <param name="objGuids"></param>
        /// <returns></returns>
        IDeviceUpdateRequest PrepareUpdateList(bool isUpdateAll, int projectHandle, IDeviceIdentification newDeviceId,
            List<Guid> objGuids);

        /// <summary>
        /// Update device
        /// If the device type does not changed 
        ///         (Could keep the sub node in the same result. Device version only)
        ///             (Include children or not)
        /// If device type changed
        ///          (Only delete the old device and create a new device)
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="newDeviceId"></param>
        /// <param name="objGuid"></param>
        /// <returns></returns>
        bool UpdateDevices(int projectHandle, IDeviceIdentification newDeviceId, Guid objGuid);

        /// <summary>
        /// Update device
        /// If the device type does not changed 
        ///         (Could keep the sub node in the same result. Device version only)
        ///             (Include children or not)
        /// If device type changed
        ///          (Only delete the old device and create a new device)
        /// </summary>
        /// <param name="projectHandle"></param>
        /// <param name="newDeviceId"></param>
        /// <param name="objGuids"></param>
        /// <returns></returns>
        bool UpdateDevices(int projectHandle, IDeviceIdentification newDeviceId, List<Guid> objGuids);

        /// <summary>
        /// Update devices by device update list
        /// </summary>
        /// <param name="progressCallback"></param>
        /// <param name="updateRequest"></param>
        /// <returns></returns>
        bool UpdateDevices(IDeviceUpdateCallback progressCallback, IDeviceUpdateRequest updateRequest);

        /// <summary>
        /// Update Devices Async
        /// </summary>
        /// <param name="progressCallback"></param>
        /// <param name="updateRequest"></param>
        /// <returns></returns>
        Task<bool> UpdateDevicesAsync(IDeviceUpdateCallback progressCallback, IDeviceUpdateRequest updateRequest);

        /// <summary>
        /// Update the device by the given device map
        /// </summary>
        /// <param name="deviceUpdateMap">Device version map</param>
        /// <param name="progressCallback">Device Converter call back</param>
        /// <returns>True if success</returns>
        bool UpdateDevices(Dictionary<IDeviceIdentification, List<IPSNode>> deviceUpdateMap,
            IDeviceUpdateCallback progressCallback);

        /// <summary>
        /// Determines whether [is hidden node] [the specified node].
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns></returns>
        bool IsHiddenNode(IPSNode node);
    }

    /// <summary>
    /// This interface is for second version interface
    /// </summary>
    public interface IDeviceConverter2 : IDeviceConverter
    {
        /// <summary>
        /// Gets the current progress callback.
        /// </summary>
        IDeviceUpdateCallback CurrentProgressCallback { get; }
    }

    /// <summary>
    /// Interface for the update request used by device conversion.
    /// </summary>
    public interface IDeviceUpdateRequest
    {
        /// <summary>
        /// Build device update list by current node and all its children.
        /// </summary>
        /// <param name="currentNode"></param>
        /// <param name="newDeviceId"></param>
        void BuildDeviceUpdateList(IPSNode currentNode, IDeviceIdentification newDeviceId);

        /// <summary>
        /// Device update list.
        /// </summary>
        List<IDeviceUpdate> DeviceUpdateList { get; }
    }

    /// <summary>
    /// Interface for single device update.
    /// </summary>
    public interface IDeviceUpdate
    {
        /// <summary>
        /// Name of the object.
        /// </summary>
        string ObjectName { get; }

        /// <summary>
        /// The current node in the tree.
        /// </summary>
        IPSNode Node { get; }

        /// <summary>
        /// Guid of object.
        /// </summary>
        Guid ObjectGuid { get; set; }

        /// <summary>
        /// The object to be updated.
        /// </summary>
        IObject OriginalObject { get; }

        /// <summary>
        /// The IDeviceObject5 interface to be updated.
        /// </summary>
        IDeviceObject5 OriginalDeviceObject { get; }

        /// <summary>
        /// Old connections of (gateway, networkadapter, devices, submodule)
        /// </summary>
        List<IConnection> OldConnections { get; }

        /// <summary>
        /// Old device identification.
        /// </summary>
        IDiaDeviceIdentification OldDeviceId { get; }

        /// <summary>
        /// New device identification.
        /// </summary>
        IDiaDeviceIdentification NewDeviceId { get; }

        /// <summary>
        /// flag to reset all parameters of the current device
        /// </summary>
        bool SkipUpdateAction { get; set; }

        /// <summary>
        /// The count of the same type and same version of devices of the current object
        /// </summary>
        int SourceSameDevicesCount { get; set; }

        /// <summary>
        /// The same type and same version of devices of the current object
        /// </summary>
        IList<Guid> TargetSameDeviceGuids { get; }

        /// <summary>
        /// Parent device update object.
        /// </summary>
        IDeviceUpdate ParentDeviceUpdate { get; }

        /// <summary>
        /// Children device update object list.
        /// </summary>
        List<IDeviceUpdate> SubdeviceUpdateList { get; }

        /// <summary>
        /// If the Device is current Device of parent.
        /// </summary>
        IDevice Device { get; }

        /// <summary>
        /// The type of device:Main or Sub
        /// </summary>
        bool IsDeviceObject { get; }

        /// <summary>
        /// target compatible version.
        /// </summary>
        string TargetCompatibleVersion { get; }

        /// <summary>
        /// If the device can be converted to new device.
        /// Some devices can not be converted because of board limitation
        /// </summary>
        bool CanConvert { get; }

        /// <summary>
        /// If the device can be updated. 
        /// Some device can not be updated by design such as CC020.
        /// </summary>
        bool CanUpdate { get; }

        /// <summary>
        /// If the device is selected in the convert dialog.
        /// </summary>
        bool IsSelected { get; }

        /// <summary>
        /// true if root node
        /// </summary>
        bool IsRoot { get; }

        /// <summary>
        /// true if can find node in NetworkEditor or HWEditor
        /// </summary>
        bool CanFindNode { get; }

        /// <summary>
        /// Device category.
        /// </summary>
        DeviceCategory? Category { get; }

        /// <summary>
        /// Check if the flag matched or not.
        /// </summary>
        /// <param name="flags"></param>
        /// <returns></returns>
        bool HasUpdateFlags(DeviceUpdateFlags flags);

        /// <summary>
        /// Clear the given flags.
        /// </summary>
        /// <param name="flags"></param>
        void ClearUpdateFlags(DeviceUpdateFlags flags);

        /// <summary>
        /// Set the given update flags
        /// </summary>
        /// <param name="flags"></param>
        void SetUpdateFlags(DeviceUpdateFlags flags);


        /// <summary>
        /// Identify if the device is updated by objectGuid
        /// </summary>
        /// <param name="objectGuid">object guid</param>
        /// <returns>true if updated</returns>
        bool IsDeviceUpdated(Guid objectGuid);

        /// <summary>
        /// Set object name by new device name
        /// </summary>
        /// <param name="objectName"></param>
        void SetObjectName(string objectName);

        /// <summary>
        /// Set new device identification.
        /// </summary>
        /// <param name="devId"></param>
        void SetNewDeviceId(IDiaDeviceIdentification devId);

        /// <summary>
        /// Set new device id by node.
        /// </summary>
        /// <param name="node"></param>
        /// <param name="category"></param>
        void SetNewDeviceId(IPSNode node, DeviceCategory category);

        /// <summary>
        /// Set new node in the tree.
        /// </summary>
        /// <param name="node"></param>
        void SetNode(IPSNode node);

        /// <summary>
        /// Set object guid.
        /// </summary>
        /// <param name="objectGuid"></param>
        void SetObjectGuid(Guid objectGuid);

    }

    /// <summary>
    /// Device update Interface 2
    /// </summary>
    public interface IDeviceUpdate2 : IDeviceUpdate
    {
        /// <summary>
        /// External strings
        /// </summary>
        IList<IUnExpectedMsg> ExternalStrings { get; }

        /// <summary>
        /// Add external string
        /// </summary>
        /// <param name="msg"></param>
        void AddExternalString(IUnExpectedMsg msg);

    }

    /// <summary>
    /// The customized device updater
    /// </summary>
    public interface IDeviceUpdater
    {
        /// <summary>
        /// Device Category
        /// </summary>
        DeviceCategory Category { get; }

        /// <summary>
        /// Handle callback after distributed
        /// Assume all new device objects have be distributed
        /// </summary>
        /// <param name="deviceUpdate">device update parameter</param>
        void HandleAfterUpdate(IDeviceUpdate deviceUpdate);
    }

    /// <summary>
    /// Device Updater Interface 2
    /// </summary>
    public interface IDeviceUpdater2 : IDeviceUpdater
    {
        /// <summary>
        /// Before Update
        /// </summary>
        void HandleBeforeUpdate(IEnumerable<IDeviceUpdate> deviceUpdateList);
    }

    /// <summary>
    /// Device update callback function interface
    /// </summary>
    public interface IDeviceUpdateCallback
    {
        /// <summary>
        /// Called when updating a device starts
        /// </summary>
        /// <param name="deviceUpdate"></param>
        void StartUpdate(IDeviceUpdate deviceUpdate);

        /// <summary>
        /// Finish updating device
        /// </summary>
        /// <param name="deviceUpdate"></param>
        /// <param name="state"></param>
        void CompleteUpdate(IDeviceUpdate deviceUpdate, object state);

        /// <summary>
        /// Finish to validate the device before doing updating
        /// </summary>
        /// <param name="result"></param>
        void CompleteValidate(IValidationResult result);

        /// <summary>
        /// Show error message
        /// </summary>
        /// <param name="message"></param>
        void DisplayErrorMessage(string message);
    }
}
