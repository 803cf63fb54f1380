/*
 * Finishes a device update: it registers the update with the undo manager and, for a root update,
 * adds missing default child devices. It then may set the new device id from the node and updates
 * device parameters unless the update is flagged DefaultDevice. When a default device is added, a
 * pending sub-update for the same device lends it its guid and name if no node with that guid
 * exists.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Services.Undo;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateTasks {
  internal class HandleDeviceUpdatedTask : BaseDeviceUpdateTask {
    public HandleDeviceUpdatedTask(IDeviceUpdate deviceUpdate) : base(deviceUpdate) {
    }

    public IDeviceObject TargetDeviceObj {
      get {
        // Not cached, so the object is fetched from the node on every access.
        return DeviceUpdate.Node.GetObject(true) as IDeviceObject;
      }
    }
    public PELTELOR.ElreVia.DeviceObject.IDeviceObject5 SourceDeviceObj {
      get {
        return this.DeviceUpdate.OriginalDeviceObject;
      }
    }

    public override bool Check() {
      // No precondition, so Execute always runs for this task.
      return true;
    }

    public override DeivceUpdateState Execute() {
      var action = new DeviceUpdateAction(DeviceUpdate);
      APEnvironment.UndoMgr.AddAction(action);

      // Only the root update, which has no parent, adds default devices.
      if (DeviceUpdate.ParentDeviceUpdate == null)
        CreateDefaultDevices(DeviceUpdate);

      if (DeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.FindNodeParent))
        DeviceUpdate.SetNewDeviceId(DeviceUpdate.Node, DeviceCategory.FunctionalModule);
      if (!DeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.DefaultDevice))
        DeviceUpdateHelper.UpdateDeviceParams(DeviceUpdate);

      return DeivceUpdateState.Active;
    }

    private bool CreateDefaultDevices(IDeviceUpdate deviceUpdate) {
      var guid = deviceUpdate.ObjectGuid;
      var devIds = DeviceTypeHelper.Instance.GetDefaultDevices(guid);
      if (!devIds.Any())
        return true;
      foreach (var devId in devIds) {
        // A child node that already has this device id under the parent guid needs nothing added.
        var childNode = APEnvironment.PSHelper.FindChildNode(-1, guid, devId, false);
        if (childNode != null)
          continue;
        var subDeviceUpdate = FindSubDeviceUpdate(deviceUpdate, devId);
        // A matching sub-update that can update itself is left to do so rather than adding a new
        // device.
        if (subDeviceUpdate != null && subDeviceUpdate.CanUpdate)
          continue;
        string deviceName;
        Guid objectGuid;
        GetDeviceNameAndGuid(devId, subDeviceUpdate, out deviceName, out objectGuid);
        var action = new AddDeviceObjectAction(devId, objectGuid, guid, deviceName, -1, false);
        APEnvironment.UndoMgr.AddAction(action);
        // The added node takes the sub-update's properties and the DefaultDevice flag that Execute
        // later checks.
        if (subDeviceUpdate != null && action.NodeInAction != null) {
          DeviceUpdateHelper.SetNodeProperties(subDeviceUpdate, action.NodeInAction);
          subDeviceUpdate.SetUpdateFlags(DeviceUpdateFlags.DefaultDevice);
        }
      }
      return true;
    }

    private DeviceUpdate FindSubDeviceUpdate(IDeviceUpdate deviceUpdate, IDeviceIdentification devId) {
      return deviceUpdate.SubdeviceUpdateList.Find(subdeviceUpdate => DeviceTypeHelper.Instance.IsSameDevice(devId, subdeviceUpdate.NewDeviceId)) as DeviceUpdate;
    }

    private void GetDeviceNameAndGuid(IDeviceIdentification devId, DeviceUpdate subDeviceUpdate, out string deviceName, out Guid objectGuid) {
      var deviceDescription = APEnvironment.ElreViaDevRepo.GetDevice(devId);
      deviceName = (deviceDescription.DeviceInfo as IDeviceInfo2).DefaultInstanceName;
      objectGuid = Guid.NewGuid();
      // Example: the sub-update's guid has no node in the project structure, so the new device
      // reuses that guid and its ObjectName; otherwise it gets a fresh guid and the repository's
      // default instance name.
      if (subDeviceUpdate != null && ProjectStructureHelper.Instance.FindNode(subDeviceUpdate.ObjectGuid) == null) {
        objectGuid = subDeviceUpdate.ObjectGuid;
        deviceName = subDeviceUpdate.ObjectName;
      }
    }
  }
}
