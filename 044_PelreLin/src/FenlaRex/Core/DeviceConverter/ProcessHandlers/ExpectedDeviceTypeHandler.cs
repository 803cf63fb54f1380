/*
 * Creates the device update for a project node whose object is a device object but not an explicit
 * connector. The node's device id is first mapped to the root's expected type. The mapped id then
 * decides the path. An unknown-adapter update is built when the repository has no adapter property
 * for it. An unsupported-fieldbus update is built when the controller lacks a matching adapter
 * property. Otherwise an adapter-type handler builds it, using the local-bus variant for LocalBus.
 * The same Utility instance is handed to every adapter handler this class creates.
 */
using System;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.AXDeviceConfig.Itf;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.Common.Attribute;
using PelreLin.FenlaRex.Config;
using PelreLin.FenlaRex.Core.DeviceConverter;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface.Exceptions;
using FBusType = PelreLin.FenlaRex.Devices.Interface.FBusType;
using PelreLin.FenlaRex.DIASys.Node.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers
{

  [TypeGuid("{20C3D9B6-4AE3-4F26-AC4F-7F14719F9BB5}")]
  public class ExpectedDeviceTypeHandler : ICreateDeviceUpdateHandler, IDeviceUpdateRequestHandler, IDeviceUpdateHandler<IDeviceUpdateRequestParameter>
  {
    #region Properties
    protected Utility _util;
    public virtual Utility Util
    {
      // Utility is created lazily unless a caller has assigned one through the setter.
      get { return _util ?? (_util = new Utility()); }
      set { _util = value; }
    }


    #endregion
    #region Methods
    public DeviceUpdateRequestMatchCode GetMatch(IDeviceUpdateRequestParameter param)
    {
      if (param == null)
        throw new ArgumentNullException("param");

      // Explicit connectors are rejected before the device-object test, which leaves them to
      // ExplicitConnectorCreatorHandler.
      if (typeof(IExplicitConnector).IsAssignableFrom(param.CurrentNode.ObjectType))
        return DeviceUpdateRequestMatchCode.Unknown;

      if (typeof(IDeviceObject).IsAssignableFrom(param.CurrentNode.ObjectType))
        return DeviceUpdateRequestMatchCode.Common;


      return DeviceUpdateRequestMatchCode.Unknown;
    }
    public bool Check(IDeviceUpdateRequestParameter param)
    {
      if (param == null)
        return false;

      // A node whose device id has a Type of 0 is not handled.
      return param.CommonServiceProvider.DeviceObjectHelperInstance.GetDeviceId(param.CurrentNode).Type != 0;

    }
    private IDeviceUpdate CreateDeviceUpdate(IDeviceUpdateRequestParameter param, IDeviceIdentification id)
    {
      // The id is replaced by the expected type before any repository lookup, so every later
      // lookup uses the mapped id.
      id = ExpectedDeviceTypeConfig.FindExpectedDeviceType(param.RootDeviceUpdate, id);
      if (!param.CommonServiceProvider.DiaDeviceRepo.GetAdapterProperty(id, false, out var adapterProperty))
      {
        UnknownAdapterTypeHandler unknownAdapterTypeHandler = new UnknownAdapterTypeHandler();

        return unknownAdapterTypeHandler.CreateUnknownAdapterDeviceUpdate(param, id);
      }

      // The lookup combines the controller id with the fieldbus type and node role taken from the
      // adapter property.
      if (!param.CommonServiceProvider.DiaDeviceRepo.GetControllerAdapterProperty(param.ControllerId, adapterProperty.FieldbusType, adapterProperty.NodeRole, true, id, out var adapterTypeProperty))
      {
        return this.CreateUnsupportedFieldbusDeviceUpdate(param, id);
      }

      return this.GetAdapterTypeHandler(adapterProperty).CreateAdapterDeviceUpdate(param, id, adapterTypeProperty);
    }

    private AdapterTypeHandler GetAdapterTypeHandler(IDiaFieldbusAdapterProperty adapterProperty)
    {
      if (adapterProperty.FieldbusType == FBusType.LocalBus)
        return new LocalBusAdapterTypeHandler(Util);

      return new AdapterTypeHandler(Util);
    }
    private IDeviceUpdate CreateUnsupportedFieldbusDeviceUpdate(IDeviceUpdateRequestParameter param, IDeviceIdentification id)
    {
      IDeviceIdentification newId = null;
      IDeviceUpdate deviceUpdate;

      // The node keeps its id as the new id only when the controller has no device property and
      // the parent's new device offers an interface matching the id. In every other case the new
      // id stays null and the update is flagged RefreshDevice.
      if (!param.CommonServiceProvider.DiaDeviceRepo.GetDeviceProperty(param.ControllerId, out var _)
        && param.CommonServiceProvider.DeviceTypeHelperInstance.TryGetMatchInterface(param.ParentDeviceUpdate.NewDeviceId, id, out var _))
      {
        newId = id;
      }

      deviceUpdate = param.DeviceUpdateFactory.Create(param.ParentDeviceUpdate, param.CurrentNode, newId);
      if (newId == null)
        deviceUpdate.SetUpdateFlags(DeviceUpdateFlags.RefreshDevice);

      return deviceUpdate;
    }
    public bool Execute(IDeviceUpdateRequestParameter param)
    {
      if (param == null)
        return false;

      // Create Device
      var id = param.CommonServiceProvider.DeviceObjectHelperInstance.GetDeviceId(param.CurrentNode);
      // CurrentDeviceUpdate is assigned even when null, and Execute then returns false.
      param.CurrentDeviceUpdate = CreateDeviceUpdate(param, id);

      return (param.CurrentDeviceUpdate != null);
    }
    #endregion Methods

    #region SubClass
    public class Utility
    {
      /// <summary>
      /// Each read goes to APEnvironment, and the property is virtual so it can be overridden.
      /// </summary>
      public virtual IConfigDataSharer ConfigDataSharer { get { return APEnvironment.ConfigDataSharer; } }
    }
    #endregion SubClass
  }
}
