/*
 * Converts the parameters of one device during a device update, from the original device object
 * (source) to the object now on the update's node (target). Check makes sure conversion is allowed
 * and that both objects and the target's meta object exist. Execute does all its work inside a
 * delegate handed to DeviceUpdateHelper.SetObject: it first converts the IEC variable mapping and
 * bus cycle task. When the update is flagged ConvertDevice and both device ids are in
 * ConverterConfig, it fills existing target parameters from mapped source connectors and then
 * creates target parameters from source parameter types. In every other case it falls back to
 * ParamConverter.
 */
using System;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.Engineering;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateCommon;
using PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateInterface;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Descriptors;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.DeviceConverter.DeviceUpdateTasks {
  internal class ConvertParamTask : BaseDeviceUpdateTask {
    public ConvertParamTask(IDeviceUpdate deviceUpdate)
      : base(deviceUpdate) {
    }

    /// <summary>
    /// The same Active value that Execute returns.
    /// </summary>
    public override DeivceUpdateState CheckFalseState {
      get {
        return DeivceUpdateState.Active;
      }
    }

    /// <summary>
    /// Filled lazily by TargetDeviceObj; a null result is not cached, so GetObject(true) is called
    /// again on each access until it yields an IDeviceObject.
    /// </summary>
    private IDeviceObject _targetDeviceObj;

    public IDeviceObject TargetDeviceObj {
      get {
        return _targetDeviceObj ?? (_targetDeviceObj = DeviceUpdate.Node.GetObject(true) as IDeviceObject);
      }
    }
    public PELTELOR.ElreVia.DeviceObject.IDeviceObject5 SourceDeviceObj {
      get {
        return this.DeviceUpdate.OriginalDeviceObject;
      }
    }

    /// <summary>
    /// These guards let Execute dereference TargetDeviceObj.MetaObject and pass both objects on
    /// without null checks of its own.
    /// </summary>
    public override bool Check() {
      if (!DeviceUpdate.CanConvert)
        return false;

      if (DeviceUpdate.Node == null || SourceDeviceObj == null)
        return false;

      if (TargetDeviceObj == null || TargetDeviceObj.MetaObject == null)
        return false;

      return true;
    }

    public override DeivceUpdateState Execute() {
      DeviceUpdateHelper.SetObject(DeviceUpdate, TargetDeviceObj.MetaObject, delegate {
        DeviceUpdateHelper.ConvertIecVarMapAndUpdateBusCycleTask(SourceDeviceObj, TargetDeviceObj);
        DeviceInfo deviceInfo;
        DeviceInfo targetDeviceInfo;
        if (CanFoundInConverterConfig(DeviceUpdate, out deviceInfo, out targetDeviceInfo)) {
          // do converter
          ConvertMappingParams(SourceDeviceObj, TargetDeviceObj, deviceInfo, targetDeviceInfo);
          CreateParams(SourceDeviceObj, TargetDeviceObj, deviceInfo, targetDeviceInfo);
          return;
        }
        // ParentDeviceUpdate is null for a root update, so null is passed as the parent's original
        // object.
        ParamConverter.Instance.ConvertParameter(DeviceUpdate.ParentDeviceUpdate?.OriginalDeviceObject, SourceDeviceObj, TargetDeviceObj, true);
      });

      return DeivceUpdateState.Active;
    }

    /// <summary>
    /// 转换Mapping转换
    /// </summary>
    /// <param name="sourceDeviceObj"></param>
    /// <param name="targetDeviceObj"></param>
    /// <param name="sourceDeviceInfo"></param>
    /// <param name="targetDeviceInfo"></param>
    private void ConvertMappingParams(IDeviceObject sourceDeviceObj, IDeviceObject targetDeviceObj, DeviceInfo sourceDeviceInfo, DeviceInfo targetDeviceInfo) {
      // For each target connector, the target config's mapping for its ConnectorId is looked up
      // first, then the source mapping with the same mapping Id, whose ConnectorId picks the
      // source connector; the two connector ids may differ.
      foreach (IConnector tarConnectors in targetDeviceObj.Connectors) {
        IConnector connector;
        IParamConverterMappingInfo sourceMappingInfo;
        IParamConverterMappingInfo targetMappingInfo;
        if (FindSourceMappingInfo(sourceDeviceInfo, targetDeviceInfo, tarConnectors, out sourceMappingInfo, out targetMappingInfo)) {
          connector = GetOriginalConnector(sourceDeviceObj, sourceMappingInfo.ConnectorId);
          if (connector != null) {
            foreach (IParameter10 tarConnectorParam in tarConnectors.HostParameterSet) {
              // A nonzero id names the source parameter to read through the mapping; 0 means no
              // mapped source parameter, so the value is converted without one.
              long sourceParaId = ConverterConfig.GetMappingParamId(sourceDeviceInfo, targetMappingInfo, tarConnectorParam.Id);
              if (sourceParaId != 0) {
                SrcParamMappingParamValueConverter.Instance.Convert(connector.HostParameterSet, sourceParaId, tarConnectorParam, sourceDeviceInfo, targetDeviceInfo);
              } else {
                NonSrcParamMappingParamValueConverter.Instance.Convert(connector.HostParameterSet, tarConnectorParam);
              }
            }
            // Skips the same-id fallback below once a mapped source connector was used; if no
            // mapping exists or the mapped connector is absent, the loop falls through to it.
            continue;
          }
        }
        // Fallback pairs connectors by equal ConnectorId and converts every target parameter
        // without a mapped source id.
        connector = GetOriginalConnector(sourceDeviceObj, tarConnectors.ConnectorId);
        if (connector != null) {
          foreach (IParameter10 tarConnectorParam in tarConnectors.HostParameterSet) {
            NonSrcParamMappingParamValueConverter.Instance.Convert(connector.HostParameterSet, tarConnectorParam);
          }
        }
      }
    }
    
    /// <summary>
    /// 创建参数映射
    /// </summary>
    /// <param name="sourceDeviceObj"></param>
    /// <param name="targetDeviceObj"></param>
    /// <param name="deviceInfo"></param>
    /// <param name="targetDeviceInfo"></param>
    private void CreateParams(IDeviceObject sourceDeviceObj, IDeviceObject targetDeviceObj, DeviceInfo deviceInfo, DeviceInfo targetDeviceInfo) {
      // Runs after ConvertMappingParams; walks source connectors and skips any with no target
      // connector of the same id.
      foreach (IConnector sourceConnectors in sourceDeviceObj.Connectors) {
        IConnector connector = GetOriginalConnector(targetDeviceObj, sourceConnectors.ConnectorId);
        if (connector == null)
          continue;
        foreach (IParameter10 sourceParam in sourceConnectors.HostParameterSet) {
          IParamConverterMappingInfo mappingInfo;
          IParamConverterMappingInfo targetMappingInfo;
          // A source parameter whose ParamType has a mapping in both configs goes through
          // ParamWithTypeCreator; any other parameter goes to IOMappingParamsCreator with its
          // connector id.
          if (FindMappingInfo(deviceInfo, targetDeviceInfo, sourceParam, out mappingInfo, out targetMappingInfo)) {
            ParamWithTypeCreator.Instance.Convert(sourceConnectors.HostParameterSet, connector.HostParameterSet as IParameterSet2, sourceParam, deviceInfo, mappingInfo, targetDeviceInfo, targetMappingInfo);
          } else {
            IOMappingParamsCreator.Instance.CreateIOMappingParams(sourceConnectors.ConnectorId, sourceParam, connector.HostParameterSet as IParameterSet2, deviceInfo, targetDeviceInfo);
          }
        }
      }
    }

    /// <summary>
    /// 查找源mapping
    /// </summary>
    /// <param name="sourceDeviceInfo"></param>
    /// <param name="connector"></param>
    /// <param name="sourceMappingInfo"></param>
    /// <returns></returns>
    private bool FindSourceMappingInfo(DeviceInfo sourceDeviceInfo, DeviceInfo targetDeviceInfo, IConnector connector, out IParamConverterMappingInfo sourceMappingInfo, out IParamConverterMappingInfo targetMappingInfo) {
      // Assigned up front because && short-circuits: if the target lookup fails, FindMappingById
      // never sets this out value.
      sourceMappingInfo = null;
      return ConverterConfig.FindMapping(targetDeviceInfo, connector.ConnectorId, out targetMappingInfo) &&
             ConverterConfig.FindMappingById(sourceDeviceInfo, targetMappingInfo.Id, out sourceMappingInfo);
    }

    private static IConnector GetOriginalConnector(IDeviceObject deviceObj, int connectorId) {
      var connector = DeviceObjectHelper.Instance.GetConnector(deviceObj, connectorId);
      return connector;
    }

    private bool FindMappingInfo(DeviceInfo deviceInfo, DeviceInfo targetDeviceInfo, IParameter10 sourceParameter, out IParamConverterMappingInfo sourceMappingInfo, out IParamConverterMappingInfo targetMappingInfo) {
      targetMappingInfo = null;
      // Mirrors FindSourceMappingInfo in the other direction: starts from the source parameter's
      // ParamType in the source config, then finds the target mapping with the same Id.
      return ConverterConfig.FindParamTypeMapping(deviceInfo, sourceParameter.ParamType, out sourceMappingInfo) &&
             ConverterConfig.FindMappingById(targetDeviceInfo, sourceMappingInfo.Id, out targetMappingInfo);
    }

    private bool CanFoundInConverterConfig(IDeviceUpdate deviceUpdate, out DeviceInfo sourceDeviceInfo, out DeviceInfo targetDeviceInfo) {
      // Both outs are set to null first so they are assigned even when the flag check
      // short-circuits the lookups.
      sourceDeviceInfo = null;
      targetDeviceInfo = null;
      return deviceUpdate.HasUpdateFlags(DeviceUpdateFlags.ConvertDevice)
             && FindDevices(deviceUpdate, out sourceDeviceInfo, out targetDeviceInfo);
    }

    private bool FindDevices(IDeviceUpdate deviceUpdate, out DeviceInfo sourceDeviceInfo, out DeviceInfo targetDeviceInfo) {
      targetDeviceInfo = null;
      // Only the new device id is looked up once the old one is found; targetDeviceInfo was nulled
      // above for the case where it is not.
      return ConverterConfig.FindDevice(deviceUpdate.OldDeviceId, out sourceDeviceInfo)
             && ConverterConfig.FindDevice(deviceUpdate.NewDeviceId, out targetDeviceInfo);
    }
  }
}
