/*
 * Copies parameter values from a source device object onto a target device object, parameter set
 * by parameter set. Convert and ConvertDifferTypePara each build a dictionary per device that maps
 * connector interface names to host parameter sets, plus the device-level set under a fixed key.
 * DeviceMappingFactory then pairs each source set with a target set. Paired sets go to
 * ConvertParams or ConvertDifferTypeParaValue. Per target parameter, ConvertValues first tries
 * mapping-driven path copies and otherwise falls back to matching parameters by Id through the
 * shared IParamConverterHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using static PelreLin.FenlaRex.Core.APEnvironment;
using DeviceObjectHelper = PelreLin.FenlaRex.Core.Utilities.DeviceObjectHelper;
using DeviceTypeHelper = PelreLin.FenlaRex.Core.Utilities.DeviceTypeHelper;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.DeviceMapping;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    /// <summary>
    /// parameters are updated from source to target
    ///  
    /// </summary>
    public class DeviceParamsUpdater
    {
        /// <summary>
        /// Single shared instance, created on first access through Instance.
        /// </summary>
        private static DeviceParamsUpdater _instance;
        /// <summary>
        /// Helper that does the actual value copying: either injected through the protected
        /// constructor or created on first use by ParamHelper.
        /// </summary>
        private PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces.IParamConverterHelper _paramHelper;

        /// <summary>
        /// Fixed key under which GetParamSetMap stores the device's own parameter set, next to the
        /// connector interface names.
        /// </summary>
        private readonly string DEVICE_PARAMETER_SET_CONNECTOR_NAME = "{EEE081D1-7AA5-4579-A26B-D08569307DCD}";

        private DeviceParamsUpdater()
        {
        }

        /// <summary>
        /// Lets a subclass supply its own IParamConverterHelper; the private constructor leaves it
        /// null so ParamHelper falls back to the default.
        /// </summary>
        protected DeviceParamsUpdater(PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces.IParamConverterHelper paramConverterHelper) : this()
        {
            _paramHelper = paramConverterHelper;
        }

        internal static DeviceParamsUpdater Instance
        {
            get
            {
                // Lazy creation with no locking, so the first caller builds the instance.
                if (_instance == null)
                {
                    _instance = new DeviceParamsUpdater();
                }

                return _instance;
            }
        }

        private PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces.IParamConverterHelper ParamHelper
        {
            get
            {
                // When nothing was injected, the default ParamConverterHelper is built once and
                // then reused.
                if (_paramHelper == null)
                {
                    _paramHelper = new ParamConverterHelper();
                }

                return _paramHelper;
            }
        }

        private IEnumerable<string> GetInterfaceNames(IDeviceObject deviceObj, ConnectorRole role)
        {
            // A null device yields no interface names, so GetParamSetMap then finds no connector
            // sets and the map holds at most the device-level set.
            if (deviceObj is null)
            {
                IEnumerable<string> result = new List<string>();
                return result;
            }

            return GetInterfaceNames(deviceObj.Connectors, role);
        }

        protected internal bool Convert(IDeviceObject5 parentDeviceObj, IDeviceObject5 sourceDeviceObj,
            IDeviceObject5 targetDeviceObj, bool checkOfflineAccess)
        {
            bool isConverted = false;
            // Source interface names come from the parent-role connectors of parentDeviceObj, not
            // from the source device itself.
            var sourceDeviceInterfaceNames = GetInterfaceNames(parentDeviceObj, ConnectorRole.Parent);
            // The target side uses the target's parent, looked up by ParentObjectGuid, so each
            // side is filtered by its own parent's interfaces.
            var targetDeviceObj1 = GetDeviceObject(targetDeviceObj.MetaObject.ParentObjectGuid);
            var targetDeviceInterfaceNames = GetInterfaceNames(targetDeviceObj1, ConnectorRole.Parent);
            var sourceParamSetMap = GetParamSetMap(sourceDeviceObj, sourceDeviceInterfaceNames);
            var targetParamSetMap = GetParamSetMap(targetDeviceObj, targetDeviceInterfaceNames);
            var deviceMappingFactory = new DeviceMappingFactory();
            foreach (var sourcePair in sourceParamSetMap)
            {
                var sourceInterface = sourcePair.Key;
                // GetMatch picks a mapping for this source interface and reports through
                // targetInterface which of the target keys it pairs with.
                var deviceMapping = deviceMappingFactory.GetMatch(sourceDeviceObj, sourceInterface, targetDeviceObj,
                    targetParamSetMap.Keys, out var targetInterface);

                if (deviceMapping != null)
                {
                    // targetInterface is used as a key directly, so the factory is expected to
                    // return one of the keys it was given whenever it returns a mapping.
                    if (ConvertParams(deviceMapping, sourcePair.Value, targetParamSetMap[targetInterface], checkOfflineAccess))
                    {
                        isConverted = true;
                    }
                }
                else if (targetParamSetMap.ContainsKey(sourceInterface))
                {
                    // With no mapping, sets under the same interface name are paired and
                    // parameters are matched by Id only.
                    if (ConvertParams(null, sourcePair.Value, targetParamSetMap[sourceInterface], checkOfflineAccess))
                    {
                        isConverted = true;
                    }
                }
                else
                {
                    // Last fallback: if both devices have exactly one parameter set, those two are
                    // paired even though their keys differ. With two source sets, unmatched ones
                    // are skipped.
                    if (sourceParamSetMap.Count == 1 && targetParamSetMap.Count == sourceParamSetMap.Count)
                    {
                        if (ConvertParams(null, sourcePair.Value, targetParamSetMap.First().Value, checkOfflineAccess))
                        {
                            isConverted = true;
                        }
                    }
                }
            }

            // True if any paired set reported a converted parameter; false also when nothing could
            // be paired.
            return isConverted;
        }

        protected internal void ConvertDifferTypePara(IDeviceObject parentDeviceObj, IDeviceObject5 sourceDeviceObj,
            IDeviceObject5 targetDeviceObj)
        {
            var sourceDeviceInterfaceNames = GetInterfaceNames(parentDeviceObj, ConnectorRole.Parent);
            // Both name lists come from parentDeviceObj, so source and target maps are filtered by
            // the same interfaces.
            var targetDeviceInterfaceNames = GetInterfaceNames(parentDeviceObj, ConnectorRole.Parent);
            var sourceParamSetMap = GetParamSetMap(sourceDeviceObj, sourceDeviceInterfaceNames);
            var targetParamSetMap = GetParamSetMap(targetDeviceObj, targetDeviceInterfaceNames);
            var deviceMappingFactory = new DeviceMappingFactory();
            foreach (var sourcePair in sourceParamSetMap)
            {
                var sourceInterface = sourcePair.Key;
                var deviceMapping = deviceMappingFactory.GetMatch(sourceDeviceObj, sourceInterface, targetDeviceObj,
                    targetParamSetMap.Keys, out var targetInterface);
                // Only pairs with a mapping are converted here; there is no same-name or
                // single-set fallback.
                if (deviceMapping != null)
                {
                    IParameterSet targetParameterSet = targetParamSetMap[targetInterface];
                    IParameterSet sourceParameterSet = sourceParamSetMap[sourceInterface];
                    ConvertDifferTypeParaValue(deviceMapping, targetParameterSet, sourceParameterSet);
                }
            }
        }

        private void ConvertDifferTypeParaValue(IDeviceMapping deviceMapping, IParameterSet targetParams,
            IParameterSet sourceParams)
        {
            // Handles only parameters whose structure differs between the two sides and copies
            // through element 0 of the structured side.
            foreach (IParameter targetParam in targetParams)
            {
                bool gettable =
                    deviceMapping.TryGetMappingParameters(targetParam, sourceParams,
                        out var mappingParametersSearched);
                // Only the first mapping result is used; any further matches are ignored.
                if (gettable && mappingParametersSearched != null && mappingParametersSearched.Count > 0)
                {
                    var mappingParam = mappingParametersSearched.First();

                    // A structured target takes the scalar source value into its first sub
                    // element. A scalar target takes the value of the source's first sub element.
                    // When both sides have the same shape, nothing is copied.
                    if (targetParam.HasSubElements && !mappingParam.SourceParam.HasSubElements)
                    {
                        targetParam.SubElements[0].Value = mappingParam.SourceParam.Value;
                    }
                    else if (!targetParam.HasSubElements && mappingParam.SourceParam.HasSubElements)
                    {
                        targetParam.Value = mappingParam.SourceParam.SubElements[0].Value;
                    }

                }
            }
        }

        private bool ConvertParams(IDeviceMapping deviceMapping, IParameterSet sourceParameterSet,
            IParameterSet targetParameterSet, bool checkOfflineAccess)
        {
            bool isConverted = false;
            // Every target parameter is tried; the loop does not stop at the first success, and
            // the flag only records that at least one succeeded.
            foreach (IParameter targetParam in targetParameterSet)
            {
                if (ConvertValues(deviceMapping, targetParam, targetParameterSet, sourceParameterSet,
                    checkOfflineAccess))
                {
                    isConverted = true;
                }
            }

            return isConverted;
        }

        protected virtual IDeviceObject GetDeviceObject(Guid guid)
        {
            return DeviceObjectHelper.Instance.GetDeviceObject(guid);
        }

        protected virtual IEnumerable<string> GetInterfaceNames(IConnectorCollection connectors, ConnectorRole parent)
        {
            return DeviceTypeHelper.Instance.GetInterfaceNames(connectors, parent);
        }

        protected virtual IEnumerable<IConnector> GetConnectors(IDeviceObject deviceObject,
            IEnumerable<string> interfaceNames)
        {
            return DeviceObjectHelper.Instance.GetConnectors(deviceObject, interfaceNames);
        }

        /// <summary>
        /// Builds the per-device lookup from interface name to parameter set that Convert pairs
        /// across devices.
        /// </summary>
        private Dictionary<string, IParameterSet> GetParamSetMap(IDeviceObject deviceObject,
            IEnumerable<string> interfaceNames)
        {
            Dictionary<string, IParameterSet> result = new Dictionary<string, IParameterSet>();
            foreach (var connector in GetConnectors(deviceObject, interfaceNames))
            {
                // Dictionary.Add throws if two returned connectors report the same interface name.
                result.Add(connector.Interface, connector.HostParameterSet);
            }

            // An empty or missing device-level set is left out, so it can never be paired through
            // the single-set fallback.
            if (deviceObject.DeviceParameterSet != null &&
                deviceObject.DeviceParameterSet.Count > 0)
            {
                result.Add(DEVICE_PARAMETER_SET_CONNECTOR_NAME, deviceObject.DeviceParameterSet);
            }

            return result;
        }

        private bool ConvertMappingParamValues(IParameter targetParam, IList<ParameterMapping> paramMappingList)
        {
            bool result = false;
            // Each mapping resolves an element inside its source parameter by SourcePath and an
            // element inside the target by TargetPath. Result is true if at least one pair
            // resolved and was copied.
            foreach (var paramMapping in paramMappingList)
            {
                var sourceParam = APEnvironment.DataElementHelper.GetDataElement(paramMapping.SourceParam, paramMapping.SourcePath);
                var targetNewParam =
                    APEnvironment.DataElementHelper.GetDataElement(targetParam, paramMapping.TargetPath);
                if (targetNewParam != null && sourceParam != null)
                {
                    targetNewParam.Value = sourceParam.Value;
                    result = true;
                }
            }

            return result;
        }

        private void TryConvertMappingParam(IDeviceMapping deviceMapping, IParameter targetParam, IParameterSet sourceParameterSet,
            out bool isHandled, out IParameter sourceParam)
        {
            // Outcomes: not gettable leaves sourceParam null, so the caller matches by Id. Empty
            // results or a non-convertible pair count as handled. A blank SourcePath returns the
            // source so the caller converts it whole.
            isHandled = false;
            sourceParam = null;

            bool gettable = deviceMapping.TryGetMappingParameters(targetParam, sourceParameterSet,
                out var mappingParametersSearched);

            if (gettable)
            {
                // The mapping lookup succeeded but found nothing, which counts as handled, so the
                // target keeps its value.
                if (mappingParametersSearched == null || mappingParametersSearched.Count == 0)
                {
                    isHandled = true;
                    return;
                }

                var mappingParam = mappingParametersSearched.First();
                sourceParam = mappingParam.SourceParam;

                //convert check
                if (!deviceMapping.IsConvertible(sourceParam, targetParam))
                {
                    // Handled with sourceParam set, so the caller still copies the description but
                    // leaves the value alone.
                    isHandled = true;
                    return;
                }

                if (!string.IsNullOrWhiteSpace(mappingParam.SourcePath))
                {
                    // If no path resolved on either side, isHandled stays false while sourceParam
                    // is set, and ConvertValues falls through to a whole-parameter copy.
                    isHandled = ConvertMappingParamValues(targetParam, mappingParametersSearched);
                }
            }
        }

        private bool ConvertValues(IDeviceMapping deviceMapping, IParameter targetParam, IParameterSet targetParameterSet,
            IParameterSet sourceParameterSet, bool checkOfflineAccess)
        {
            IParameter sourceParam = null;
            if (deviceMapping != null)
            {
                TryConvertMappingParam(deviceMapping, targetParam, sourceParameterSet, out var isHandled, out sourceParam);
                if (isHandled)
                {
                    // For a handled mapping with a known source, only the source description is
                    // carried over, as a new string reference in the target set's string table.
                    if (sourceParam != null)
                    {
                        var stringRef = (targetParameterSet as IParameterSet2).StringTable.CreateStringRef(
                               string.Empty, string.Empty, sourceParam.Description);
                        (targetParam as IParameter3).SetDescription(stringRef);
                    }

                    // Handled cases count as converted even when no value was written.
                    return true;
                }
            }

            if (sourceParam == null)
            {
                // Id fallback: the target Id must exist in the source set, otherwise this
                // parameter is skipped.
                if (!sourceParameterSet.Contains(targetParam.Id))
                {
                    return false;
                }
                sourceParam = sourceParameterSet.GetParameter(targetParam.Id);

                if (deviceMapping != null)
                {
                    // Even when matched by Id, a mapping can still veto the pair.
                    if (!deviceMapping.IsConvertible(sourceParam, targetParam))
                    {
                        return false;
                    }
                }
            }

            // Copies the value first; the sub-element pass that follows decides the return value.
            ParamHelper.ConvertParamValues(sourceParam, targetParam, checkOfflineAccess);

            // The result of the index-based sub-element copy, not of ConvertParamValues, is what
            // ConvertParams sees as converted.
            return ParamHelper.ConvertSubElementValuesByIndex(deviceMapping, sourceParam as IDataElement8,
                targetParameterSet as IParameterSet2, targetParam as IDataElement8, false);
        }
    }
}
