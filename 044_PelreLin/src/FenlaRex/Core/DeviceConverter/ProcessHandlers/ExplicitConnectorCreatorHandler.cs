/*
 * Creates the device update for explicit connector nodes, always with a null new device id. It
 * leaves the update unflagged when the parent's new device description still has an explicit
 * parent connector with the old interface name, or when the parent's old and new ids match under
 * the strict comparison. In every other case the update is marked RefreshDevice.
 */
using System;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Config;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Objects;
using PelreLin.FenlaRex.Devices.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers
{
  [TypeGuid("{5A07C1E1-F06C-4FAD-9B37-780A04DB61FF}")]
  public class ExplicitConnectorCreatorHandler : ICreateDeviceUpdateHandler, IDeviceUpdateRequestHandler, IDeviceUpdateHandler<IDeviceUpdateRequestParameter>
  {
    #region Methods
    public DeviceUpdateRequestMatchCode GetMatch(IDeviceUpdateRequestParameter param)
    {
      // A null param yields Unknown here, whereas Execute throws for it.
      if (param == null)
        return DeviceUpdateRequestMatchCode.Unknown;

      if (!typeof(IExplicitConnector).IsAssignableFrom(param.CurrentNode.ObjectType))
        return DeviceUpdateRequestMatchCode.Unknown;

      return DeviceUpdateRequestMatchCode.Common;
    }
    public bool Check(IDeviceUpdateRequestParameter param)
    {
      return true;
    }

    public bool Execute(IDeviceUpdateRequestParameter param)
    {
      if (param == null)
        throw new ArgumentNullException("param");

      param.CurrentDeviceUpdate = this.Create(param);
      return true;
    }
    private IDeviceUpdate Create(IDeviceUpdateRequestParameter param)
    {
      var deviceUpdate = param.DeviceUpdateFactory.Create(param.ParentDeviceUpdate, param.CurrentNode, null);
      var deviceDescription = param.CommonServiceProvider.ElreViaDevRepo.GetDevice(param.ParentDeviceUpdate.NewDeviceId);
      var connectorCollection = param.CommonServiceProvider.DeviceTypeHelperInstance.GetConnectors(deviceDescription, ConnectorRole.Parent);
      // The old interface name is read from the node's connector object. GetMatch admitted this
      // node only because its object type is an explicit connector.
      var oldInterfaceName = (param.CurrentNode.GetObject(false) as IConnector).Interface;
      // The string comparison is case-sensitive and ordinal, and two null names count as equal.
      if (connectorCollection.Any(conn => conn.IsExplicit && string.Equals(conn.Interface, oldInterfaceName)) ||
        param.CommonServiceProvider.DeviceTypeHelperInstance.IsSameDevice(param.ParentDeviceUpdate.OldDeviceId, param.ParentDeviceUpdate.NewDeviceId, true))
        return deviceUpdate;

      deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.RefreshDevice);
      return deviceUpdate;
    }

    #endregion
  }
}
