/*
 * Creates the root device update of a request. GetMatch offers the handler only while the request
 * has no root update, and Check requires the current node to be the root node. Execute builds the
 * root update with no parent and makes it current. It attaches external messages derived from
 * configured parameter values, appends the update to the request's list and sets the controller
 * id.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessHandlers {
  [TypeGuid("{7BF64DA1-93EE-4DD5-A992-7783A9AB73BC}")]
  public class CreateRootDeviceUpdateHandler : IDeviceUpdateTaskHandler, IDeviceUpdateRequestHandler, IDeviceUpdateHandler<IDeviceUpdateRequestParameter> {
    public DeviceUpdateRequestMatchCode GetMatch(IDeviceUpdateRequestParameter param) {
      if (param == null)
        return DeviceUpdateRequestMatchCode.Unknown;

      if (param.RootDeviceUpdate != null)
        return DeviceUpdateRequestMatchCode.Unknown;
      
      return DeviceUpdateRequestMatchCode.Common;
    }

    public bool Check(IDeviceUpdateRequestParameter param) {
      // Unlike GetMatch and Execute, a null parameter here throws instead of returning a result.
      if (param != null)
        return param.CurrentNode.ObjectGuid.Equals(param.RootNode.ObjectGuid);
      
      throw new ArgumentNullException("param");
    }

    public bool Execute(IDeviceUpdateRequestParameter param) {
      if (param == null)
        return false;
      // A null parent is what makes this the root update.
      param.RootDeviceUpdate = param.DeviceUpdateFactory.Create(null, param.CurrentNode, param.RootNewDeviceId);
      param.CurrentDeviceUpdate = param.RootDeviceUpdate;
      // Must follow the assignments above, since it reads CurrentDeviceUpdate and GetExternalMsg
      // reads RootDeviceUpdate.
      AddAddExternalString(param);

      param.DeviceUpdateList.Add(param.RootDeviceUpdate);
      
      param.ControllerId = GetControllerId(param);
      return param.RootDeviceUpdate != null;
    }

    private IDeviceIdentification GetControllerId(IDeviceUpdateRequestParameter param) {
      // For a controller node the controller id is the root's new id; otherwise it is the device
      // id of the controller node found above the current node.
      if (param.CommonServiceProvider.IsControllerNode(param.CurrentNode))
        return param.RootNewDeviceId;

      var parent = param.CommonServiceProvider.ProjectStructureHelperInstance.GetControllerNode(param.CurrentNode);

      return param.CommonServiceProvider.DeviceObjectHelperInstance.GetDeviceId(parent);
    }

    private void AddAddExternalString(IDeviceUpdateRequestParameter param) {
      // Only an IDeviceUpdate2 can receive external strings; other updates get none.
      var deviceUpdate = param.CurrentDeviceUpdate as IDeviceUpdate2;
      if (deviceUpdate == null)
        return;
      var externalMsg = GetExternalMsg(param);
      foreach (var unExpectedMsg in externalMsg) {
        deviceUpdate.AddExternalString(unExpectedMsg);
      }
    }

    private List<IUnExpectedMsg> GetExternalMsg(IDeviceUpdateRequestParameter param) {
      List<IUnExpectedMsg> result = new List<IUnExpectedMsg>();
      List<ParameterInfo> paramInfos;
      DeviceUpdateRequestConfig.FindParameterInfo(param.RootDeviceUpdate.OldDeviceId, out paramInfos);
      List<ParameterInfo> newParamInfos;
      DeviceUpdateRequestConfig.FindParameterInfo(param.RootDeviceUpdate.NewDeviceId, out newParamInfos);

      // A message is collected when the old device's value equals ExpectValue ignoring case and
      // the new device lacks the same ParameterInfo; e.g. value "TRUE" with ExpectValue "true"
      // matches.
      foreach (var parameterInfo in paramInfos) {
        int? connId = null;
        var connIdTemp = 0;
        // A ConnectorId that is not an integer becomes null.
        if (int.TryParse(parameterInfo.ConnectorId, out connIdTemp))
          connId = connIdTemp;
        string value;
        if (!APEnvironment.DataElementHelper.GetValue(param.RootDeviceUpdate.OriginalDeviceObject, connId, parameterInfo.Id, parameterInfo.ComponentPath, out value))
          continue;
        if (!value.Equals(parameterInfo.ExpectValue, StringComparison.InvariantCultureIgnoreCase))
          continue;
        if (!newParamInfos.Contains(parameterInfo)) {
          result.AddRange(parameterInfo.UnExpectedMsgs);
        }
      }
      return result;
    }
  }
}
