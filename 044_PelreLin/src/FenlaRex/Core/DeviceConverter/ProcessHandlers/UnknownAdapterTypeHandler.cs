/*
 * Builds the device update for an adapter node whose type is unknown, under a parent update. It
 * first works out an expected id: module identifications go through GetModuleID, and any other id
 * is kept only if CanBeChild accepts the node under the parent. When the parent has a new device
 * id, the parent's default device list supplies the new id for the sub-update, either the
 * adapter's own id in direct-add mode or the entry at the node's index. Otherwise a plain update
 * for the expected id is created. CreateUnknownSubDeviceUpdate records how the chosen id relates
 * to the expected one through update flags.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers {
  public class UnknownAdapterTypeHandler {
    private const int PROFINET_TYPE = 83;
    public IDeviceUpdate CreateUnknownAdapterDeviceUpdate(IDeviceUpdateRequestParameter param, IDeviceIdentification id) {
      if (param == null)
        throw new ArgumentNullException("param");
      var expectedId = GetExpectedId(param, id);

      // Both branches below need the parent's new device id; without it the update is created from
      // expectedId alone.
      if (param.ParentDeviceUpdate.NewDeviceId != null) {
        // The default device list is fetched once per request and then cached on param; an empty
        // list is fetched again, so the direct-add setting applies to every adapter.
        bool directAddAdapterModule = false;
        if (param.DeviceIdentificationList == null || param.DeviceIdentificationList.Count == 0) {
          param.DeviceIdentificationList = param.CommonServiceProvider.DeviceTypeHelperInstance.GetDefaultDevices(param.ParentDeviceUpdate.NewDeviceId, out directAddAdapterModule);
        }
        if (directAddAdapterModule)
          return CreateUnknownSubDeviceUpdate(param, id, id, expectedId);


        if (param.CurrentNode.Index < param.DeviceIdentificationList.Count) {
          IDeviceIdentification closestId = param.DeviceIdentificationList[param.CurrentNode.Index];
          return CreateUnknownSubDeviceUpdate(param, id, closestId, expectedId);
        }
      }

      return param.DeviceUpdateFactory.Create(param.ParentDeviceUpdate, param.CurrentNode, expectedId);
    }

    private IDeviceUpdate CreateUnknownSubDeviceUpdate(IDeviceUpdateRequestParameter param, IDeviceIdentification id, IDeviceIdentification defaultId, IDeviceIdentification expectedId) {
      // Created with the default id, not expectedId; the flags below record how the two relate.
      var deviceUpdate = param.DeviceUpdateFactory.Create(param.ParentDeviceUpdate, param.CurrentNode, defaultId);
      deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.UnknownAdapterUpdate);
      // InterfaceUpdate is passed down from the parent.
      if (param.ParentDeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.InterfaceUpdate))
        deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.InterfaceUpdate);
      // A null expected id marks a non-device sub-update, whose own children CanBeChild then
      // rejects; otherwise DirectUpdate is set when the adapter's id matches the default, and in
      // direct-add mode the default is the id itself.
      if (expectedId == null) {
        deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.NonDeviceSubUpdate);
      } else if (param.CommonServiceProvider.DeviceTypeHelperInstance.IsSameDevice(id, defaultId)) {
        deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.DirectUpdate);
      }

      return deviceUpdate;
    }

    private IDeviceIdentification GetExpectedId(IDeviceUpdateRequestParameter param, IDeviceIdentification id) {
      // Module ids skip the CanBeChild check.
      if (id is IModuleIdentification)
        return GetModuleID(param, id);
      if (!CanBeChild(param))
        return null;
      APEnvironment.ElreViaDevRepo.GetDevice(id);
      return id;
    }

    private static IDeviceIdentification GetModuleID(IDeviceUpdateRequestParameter param, IDeviceIdentification id) {
      // Ids whose Type equals PROFINET_TYPE keep their own version; other modules must belong to
      // the root device and take the root's new version, or get no expected id.
      if (id.Type == PROFINET_TYPE)
        return param.CommonServiceProvider.DiaDeviceRepo.CreateUnknownDeviceId(id.Type, id.Id, id.Version, (id as IModuleIdentification).ModuleId, DeviceCategory.FunctionalModule);
      if (!param.CommonServiceProvider.IsRootDeviceModule(param.RootDeviceUpdate.NewDeviceId, id))
        return null;
      return param.CommonServiceProvider.DiaDeviceRepo.CreateUnknownDeviceId(id.Type, id.Id, param.RootDeviceUpdate.NewDeviceId.Version, (id as IModuleIdentification).ModuleId, DeviceCategory.FunctionalModule);
    }
    /// <summary>
    /// Checks run in order: the node must hold a device object or an exception is thrown, and a
    /// NonDeviceSubUpdate parent rejects the child. Under a connector wrapped in a NonDeviceUpdate,
    /// the child needs a Child-role connector with the same interface name, compared
    /// case-sensitively. A slot device is accepted when the parent is not converting, and so is any
    /// child when no parent connectors are known; otherwise the connector interfaces must match.
    /// </summary>
    protected bool CanBeChild(IDeviceUpdateRequestParameter param) {
      if (param == null)
        throw new ArgumentNullException("param");
      var parentDeviceUpdate = param.ParentDeviceUpdate;
      var childDeviceObj = param.CurrentNode.GetObject(false) as IDeviceObject;
      if (childDeviceObj == null)
        throw new ArgumentNullException("childDeviceObj");

      if (parentDeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.NonDeviceSubUpdate))
        return false;

      if (parentDeviceUpdate is NonDeviceUpdate && parentDeviceUpdate.OriginalObject is IConnector) {
        var parentInterfaceName = (parentDeviceUpdate.OriginalObject as IConnector).Interface;
        return
          param.CommonServiceProvider.DeviceObjectHelperInstance.GetConnectors(childDeviceObj, ConnectorRole.Child)
            .Any(conn => string.Equals(conn.Interface, parentInterfaceName, StringComparison.InvariantCulture));
      }

      if ((childDeviceObj is ISlotDeviceObject) && !parentDeviceUpdate.HasUpdateFlags(DeviceUpdateFlags.ConvertDevice))
        return true;

      var targetParentConnectors = GetTargetParentConnectors(param, parentDeviceUpdate);
      if (targetParentConnectors == null)
        return true;

      string interfaceName;
      var canBeChild = param.CommonServiceProvider.DeviceTypeHelperInstance.TryGetMatchInterface(targetParentConnectors, childDeviceObj.Connectors, out interfaceName);
      return canBeChild;
    }

    private static IConnectorCollection GetTargetParentConnectors(IDeviceUpdateRequestParameter param, IDeviceUpdate parentDeviceUpdate) {
      IConnectorCollection parentConnectors = null;
      // Connectors from the repository description of the new device id are preferred; the
      // original object's connectors are used only when none are found and the parent is a device
      // object.
      if (parentDeviceUpdate.NewDeviceId != null) {
        var devDesc = param.CommonServiceProvider.ElreViaDevRepo.GetDevice(parentDeviceUpdate.NewDeviceId);
        if (devDesc != null)
          parentConnectors = devDesc.Connectors;
      }

      if ((parentConnectors == null) && parentDeviceUpdate.IsDeviceObject) {
        parentConnectors = parentDeviceUpdate.OriginalDeviceObject.Connectors;
      }

      return parentConnectors;
    }
  }
}
