/*
 * Decides whether and how SoftMotion SDO parameters carry over when a device is replaced, through
 * the IDeviceMapping interface. When an IDeviceUpdatable is supplied, every match and
 * convertibility check defers to it. Without one, the class works from the target's object
 * dictionary and from each parameter's Index and Subindex sub-elements. TryGetMappingParameters
 * pairs a target parameter with the source parameter at the same index and subindex and lists the
 * sub-elements to copy. IsConvertible limits conversion to parameters inside a fixed id range.
 */
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.CoEParameterEditor.Itf;
using PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping;
using PelreLin.FenlaRex.SoftMotionAxis.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.SoftMotionAxis.DeviceUpdate
{
    [TypeGuid("{93CCBA6A-6F57-4774-8196-5911E464F993}")]
    public class SMDeviceMapping : IDeviceMapping
    {
        /// <summary>
        /// Null selects the rules based on the object dictionary; when set, this object takes over
        /// the matching and conversion decisions.
        /// </summary>
        private readonly IDeviceUpdatable _deviceUpdateMatch;

        public SMDeviceMapping()
        {
            this._deviceUpdateMatch = null;
        }

        public SMDeviceMapping(IDeviceUpdatable deviceUpdateMatch)
        {
            this._deviceUpdateMatch = deviceUpdateMatch;
        }

        /// <summary>
        /// Without a match object, any non-null source is accepted.
        /// </summary>
        public virtual bool InitSourceDevice(
            IDeviceObject5 sourceDeviceObj, string sourceConnectorName)
        {
            if (sourceDeviceObj == null)
            {
                return false;
            }

            return this._deviceUpdateMatch == null ||
                _deviceUpdateMatch.IsMatched(sourceDeviceObj.DeviceIdentificationNoSimulation);
        }

        /// <summary>
        /// With a match object, a match gives Special. Without one, a child connector of that name
        /// whose object dictionary loads gives Type. A null target, a missing connector or a failed
        /// load gives Unknown.
        /// </summary>
        public virtual MatchCode GetMatch(
            IDeviceObject5 targetDeviceObj, string targetConnectorName)
        {
            if (targetDeviceObj == null)
            {
                return MatchCode.Unknown;
            }
            if (_deviceUpdateMatch != null)
            {
                return _deviceUpdateMatch.IsMatched(targetDeviceObj.DeviceIdentificationNoSimulation) ?
                    MatchCode.Special : MatchCode.Unknown;
            }

            IConnector targetConnector = APEnvironment.DeviceObjectHelper.GetConnector(
                targetDeviceObj, ConnectorRole.Child, targetConnectorName);
            IBaseODManager baseODManager = APEnvironment.ODManagerFactory.Create();

            return targetConnector != null && baseODManager.Load(targetDeviceObj, targetConnector.ConnectorId) ?
                MatchCode.Type : MatchCode.Unknown;
        }

        /// <summary>
        /// The parameter with this id is handled apart from the SDO entries: IsConvertible refuses
        /// it, and TryGetMappingParameters maps it as a whole by id.
        /// </summary>
        private static bool IsNumberOfSDO(IParameter param)
        {
            return param.Id.Equals(0x61000000L);
        }

        /// <summary>
        /// Resolves the device object that owns a parameter; a null parameter gives null.
        /// </summary>
        protected IDeviceObject5 GetDeviceObject(IParameter param)
        {
            if (param == null)
            {
                return null;
            }

            var paramInstance = param as IParameter21;
            return paramInstance.GetAssociatedDeviceObject as IDeviceObject5;
        }

        /// <summary>
        /// Both parameters must belong to device objects. Without a match object, both must also
        /// have Index and Subindex sub-elements and ids inside the SDO range.
        /// </summary>
        public virtual bool IsConvertible(
            IParameter sourceParam, IParameter targetParam)
        {
            IDeviceObject5 sourceDeviceObj = GetDeviceObject(sourceParam);
            IDeviceObject5 targetDeviceObj = GetDeviceObject(targetParam);
            if (sourceDeviceObj == null || targetDeviceObj == null)
            {
                return false;
            }

            if (this._deviceUpdateMatch != null)
            {
                return _deviceUpdateMatch.CanConvert(
                    sourceDeviceObj.DeviceIdentificationNoSimulation,
                    targetDeviceObj.DeviceIdentificationNoSimulation);
            }

            if (!IsValidSDOParameter(sourceParam))
            {
                return false;
            }

            if (!IsValidSDOParameter(targetParam))
            {
                return false;
            }

            if (IsNumberOfSDO(sourceParam) || IsNumberOfSDO(targetParam))
            {
                return false;
            }

            return IsParamIdValid(sourceParam) && IsParamIdValid(targetParam);
        }

        public virtual bool TryGetMappingParameters(
            IParameter targetParam, IParameterSet sourceParameterSet,
            out IList<ParameterMapping> paramMappingList)
        {

            if (targetParam == null)
            {
                throw new ArgumentNullException("targetParam");
            }
            if (sourceParameterSet == null)
            {
                throw new ArgumentNullException("sourceParameterSet");
            }

            paramMappingList = null;

            IParameter sourceParam = null;

            // This parameter is mapped whole, with no sub-element names, and the call succeeds
            // only if the source set has the same id.
            if (IsNumberOfSDO(targetParam))
            {
                sourceParam = sourceParameterSet.Contains(targetParam.Id) ?
                    sourceParameterSet.GetParameter(targetParam.Id) : null;
                paramMappingList = new List<ParameterMapping>();
                paramMappingList.Add(new ParameterMapping(sourceParam, null, null));
                return sourceParam != null;
            }

            if (!IsValidSDOParameter(targetParam))
            {
                return false;
            }

            string index = targetParam.SubElements["Index"].Value;
            string subIndex = targetParam.SubElements["Subindex"].Value;
            sourceParam = GetSDOParameter(sourceParameterSet, index, subIndex);

            // Returns true with paramMappingList left null when no source SDO shares the index and
            // subindex. Only a target without those sub-elements yields false.
            if (sourceParam == null)
            {
                return true;
            }

            // Each listed sub-element is copied to the sub-element of the same name.
            paramMappingList = new List<ParameterMapping>();
            paramMappingList.Add(new ParameterMapping(sourceParam, "Value", "Value"));
            paramMappingList.Add(new ParameterMapping(sourceParam, "Size", "Size"));
            paramMappingList.Add(new ParameterMapping(sourceParam, "AbortIfError", "AbortIfError"));
            paramMappingList.Add(new ParameterMapping(sourceParam, "JumpToLine", "JumpToLine"));
            paramMappingList.Add(new ParameterMapping(sourceParam, "Line", "Line"));
            paramMappingList.Add(new ParameterMapping(sourceParam, "Transition", "Transition"));
            paramMappingList.Add(new ParameterMapping(sourceParam, "CompleteAccess", "CompleteAccess"));

            return true;
        }

        /// <summary>
        /// Scans the whole set and keeps the last SDO parameter whose Index and Subindex strings
        /// equal the given ones, or null if there is none.
        /// </summary>
        private IParameter GetSDOParameter(
            IParameterSet parameterSet, string index, string subIndex)
        {
            IEnumerator enumerator = parameterSet.GetEnumerator();
            IParameter sdoParam = null;

            while (enumerator.MoveNext())
            {
                IParameter sdoParameter = enumerator.Current as IParameter;
                if (!IsValidSDOParameter(sdoParameter))
                {
                    continue;
                }

                if (IsSDOParam(sdoParameter, index, subIndex))
                {
                    sdoParam = sdoParameter as IParameter;
                }
            }

            return sdoParam;
        }

        /// <summary>
        /// Compares the raw sub-element strings ordinally and case-sensitively, so two spellings of
        /// the same number do not match.
        /// </summary>
        private bool IsSDOParam(
            IParameter param, string index, string subIndex)
        {
            if (!param.SubElements["Index"].Value.Equals(index))
            {
                return false;
            }

            if (!param.SubElements["Subindex"].Value.Equals(subIndex))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Any parameter with both Index and Subindex sub-elements counts as an SDO parameter here.
        /// </summary>
        private bool IsValidSDOParameter(IParameter param)
        {
            if (!param.HasSubElements)
            {
                return false;
            }

            if (!param.SubElements.Contains("Index") || !param.SubElements.Contains("Subindex"))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The upper bound is exclusive: 0x61001000 passes and 0x61101000 fails.
        /// </summary>
        private static bool IsParamIdValid(IParameter param)
        {
            return param.Id >= 0x61001000 && param.Id < 0x61101000;
        }
    }
}
