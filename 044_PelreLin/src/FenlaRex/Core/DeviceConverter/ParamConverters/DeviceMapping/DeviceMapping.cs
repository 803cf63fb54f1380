using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.DDFWrapper;
using PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping;
using MatchCode = PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping.MatchCode;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.DeviceMapping
{
    /// <summary>
    /// Holds the state of one source-to-target conversion: InitSourceDevice must run first, and
    /// GetMatch sets the target list that IsConvertible and TryGetMappingParameters read.
    /// </summary>
    [TypeGuid("{6AA4BE16-11FF-4FE2-8E08-AB5E557E51C7}")]
    public class DeviceMapping : IDeviceMapping
    {
        
        /// <summary>
        /// Stays null until InitSourceDevice finds the source device in the mapping definition; a
        /// null list makes IsConvertible return true and TryGetMappingParameters return false.
        /// </summary>
        protected IDDFWrapperParamList _sourceParamList;
        
        private string _sourceIdentifier;
        
        /// <summary>
        /// Overwritten on every GetMatch call for a matched device, so it always reflects the last
        /// target checked.
        /// </summary>
        protected IDDFWrapperParamList _targetParamList;

        /// <summary>
        /// Gets the DDF Wrapper factory for creating specific wrapper.
        /// </summary>
        protected virtual IDDFWrapperFactory DDFWrapperFactory
        {
            get { return APEnvironment.DDFWrapperFactory; }
        }

        /// <summary>
        /// Gets <see cref="IDDFWrapper"/> instance.
        /// </summary>
        protected IDDFWrapper DDFWrapper { get; set; }

        /// <summary>
        /// Initializes a new instance <see cref="DeviceMapping"/> with specified source device.
        /// </summary>
        /// <returns> It returns true if the device is valid for convertion, otherwise false. </returns>
        public Boolean InitSourceDevice(IDeviceObject5 sourceDeviceObj, String sourceConnectorName)
        {
            if (sourceDeviceObj == null)
                return false;

            // The non-simulation identification is used so a simulated device is looked up under
            // its real identity.
            PELTELOR.ElreVia.Core.Device.IDeviceIdentification deviceId = sourceDeviceObj.DeviceIdentificationNoSimulation;

            // The wrapper chosen here from the source device also judges every later target in
            // GetMatch.
            DDFWrapper = DDFWrapperFactory.Create(deviceId, sourceConnectorName);
            if (DDFWrapper == null)
                return false;

            _sourceParamList = DDFWrapper.GetParameterList(deviceId, sourceConnectorName);
            _sourceIdentifier = DDFWrapper.GetIdentifier(deviceId, sourceConnectorName);

            // Both a parameter list and a non-blank identifier are required; either one missing
            // leaves the device unconvertible.
            return _sourceParamList != null && !String.IsNullOrWhiteSpace(_sourceIdentifier);
        }

        /// <summary>
        /// Gets the matched score for comparion of source and target device.
        /// </summary>
        /// <param name="targetDeviceObj">The target device object to compare, and it will check if it is match with source <see cref="IDeviceObject5"/> device.</param>
        /// <param name="targetConnectorName">The name of target connector.</param>
        /// <returns>Returns a number indicate the matched score.</returns>
        public MatchCode GetMatch(IDeviceObject5 targetDeviceObj, String targetConnectorName)
        {
            if (DDFWrapper == null || targetDeviceObj == null)
                return MatchCode.Unknown;

            PELTELOR.ElreVia.Core.Device.IDeviceIdentification targetDeviceId = targetDeviceObj.DeviceIdentificationNoSimulation;
            if (DDFWrapper.IsMatchedDevice(targetDeviceId, targetConnectorName))
            {
                // Assigned before the identifier checks, so a target that later returns None still
                // replaces the list from an earlier target.
                _targetParamList = DDFWrapper.GetParameterList(targetDeviceId, targetConnectorName);

                String identifier = DDFWrapper.GetIdentifier(targetDeviceId, targetConnectorName);
                if (String.IsNullOrWhiteSpace(identifier))
                    return MatchCode.Unknown;

                // A target with the same identifier as the source is reported as None, because
                // only a different identifier needs mapping.
                if (_targetParamList != null && (!identifier.Equals(_sourceIdentifier)))
                {
                    return MatchCode.Common;
                }
                return MatchCode.Unknown;
            }
            return MatchCode.Unknown;
        }

        /// <summary>
        /// Checks if the given source parameter can be convert to target.
        /// </summary>
        /// <param name="sourceParam">The source parameter</param>
        /// <param name="targetParam">The target parameter</param>
        /// <returns>
        /// <para>
        /// Returns true if the given source parameter can be convert to this target, otherwise it returns false.
        /// </para>
        /// <para>
        /// It always returns true if the convertion is not concerned with this convertor.
        /// </para>
        /// </returns>
        public Boolean IsConvertible(IParameter sourceParam, IParameter targetParam)
        {
            // paramlist == null or not matched => same device type or conversion isnt required.
            if (_sourceParamList == null || _targetParamList == null)
                return true;
            if (sourceParam == null || targetParam == null)
                return false;

            // Each dictionary is keyed by parameter name and holds only entries whose first id
            // parses to the given parameter id.
            IDictionary<String, IDDFWrapperParameter> srcParams = GetParameters(_sourceParamList, sourceParam.Id);
            IDictionary<String, IDDFWrapperParameter> destParams = GetParameters(_targetParamList, targetParam.Id);

            if (srcParams.Any() && destParams.Any())
            {
                IDDFWrapperParameter srcParam = null, destParam = null;
                // The first source entry whose name also exists on the target side decides the
                // result; later shared names are ignored.
                foreach (IDDFWrapperParameter param in srcParams.Values)
                {
                    if (destParams.TryGetValue(param.Name, out destParam))
                    {
                        srcParam = param;
                        break;
                    }
                }
                // No shared name means the parameter has no counterpart on the target, so it is
                // rejected.
                if (srcParam == null || destParam == null)
                    return false;

                // contains path => was merged to structure and shouldnt be converted
                if (!String.IsNullOrWhiteSpace(srcParam.Path))
                    return true;

                // A parameter without a path converts only when both sides use the same IO
                // mapping.
                return srcParam.IOMapping == destParam.IOMapping;
            }
            // When either side has no entry for the id, the mapping definition does not cover this
            // parameter, so it is allowed.
            return true;
        }

        public Boolean TryGetMappingParameters(IParameter targetParam, IParameterSet sourceParameterSet, out IList<ParameterMapping> paramMappingList)
        {
            if (targetParam == null)
                throw new ArgumentNullException("targetParam");

            if (sourceParameterSet == null)
                throw new ArgumentNullException("sourceParameterSet");

            // Assigned before the early return so the out value is null whenever the method
            // returns false.
            paramMappingList = null;
            
            if ((_sourceParamList == null) || (_targetParamList == null))
                return false;

            paramMappingList = new List<ParameterMapping>();
            // Walks every definition entry for the target id and pairs each one by name with a
            // source entry.
            foreach (IDDFWrapperParameter targetParameter in GetParameters(_targetParamList, targetParam.Id).Values)
            {
                IDDFWrapperParameter srcParameter = GetParameter(_sourceParamList, targetParameter.Name);
                if (srcParameter != null)
                {
                    long parameterId = 0;
                    // An id that is missing or not numeric leaves 0, which is then looked up as
                    // parameter 0.
                    long.TryParse(srcParameter.Ids.FirstOrDefault(), out parameterId);
                    IParameter sourceParam = sourceParameterSet.GetParameter(parameterId);
                    // The pair is kept only when both sides have a path or neither has one; a path
                    // on just one side cannot be mapped.
                    if (sourceParam != null && !(String.IsNullOrWhiteSpace(srcParameter.Path) ^ String.IsNullOrWhiteSpace(targetParameter.Path)))
                        paramMappingList.Add(new ParameterMapping(sourceParam, srcParameter.Path, targetParameter.Path));
                }
            }
            return (paramMappingList.Count > 0);            
        }

        /// <summary>
        /// Gets all of same parameters by ID if parameter's name is identical.
        /// </summary>
        /// <param name="paramId">The id to retrieve by.</param>
        /// <returns>Returns the dictinary containing all parameters with same name and id.</returns>
        private static IDictionary<String, IDDFWrapperParameter> GetParameters(IDDFWrapperParamList paramList, Int64 paramId)
        {
            Dictionary<String, IDDFWrapperParameter> retVal = new Dictionary<String, IDDFWrapperParameter>();
            foreach (IDDFWrapperParameter srcParamList in paramList.ParameterList)
            {
                Int64 id = 0;
                // Only the first id of each entry counts; an unparsable id becomes 0.
                Int64.TryParse(srcParamList.Ids.FirstOrDefault(), out id);
                // Duplicate names keep the first entry met in list order.
                if ((id == paramId) && (!retVal.ContainsKey(srcParamList.Name)))
                    retVal.Add(srcParamList.Name, srcParamList);
            }
            return retVal;
        }

        /// <summary>
        /// Gets the parameter in list by the name. This function suppresses to determine whether or not to uses path.
        /// </summary>
        /// <param name="paramList">The param list for finding</param>
        /// <param name="name">The name string</param>
        /// <returns>Returns the determined parameter. Otherwise returns null.</returns>
        private static IDDFWrapperParameter GetParameter(IDDFWrapperParamList paramList, String name)
        {
            // The lookup ignores case and the entry's path.
            return paramList.GetParameter(name);
        }
    }
}
