/*
 * Converts one device parameter from a source parameter set into a target parameter set, driven by
 * per-device mapping information. Convert first checks that both devices define identifier lists
 * for the parameter's type elements. It then runs an optional source conversion script that can
 * rewrite the source parameter's subelement values in place. Next it creates the target parameter,
 * copies subelement values by position and by index, and finally runs an optional target
 * validation script that removes the new parameter when it fails. One lazily created instance and
 * its lazily created helper are shared by every call.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using CodingSeb.ExpressionEvaluator;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    /// <summary>
    /// Used through the Instance singleton; the protected constructor lets a subclass inject its
    /// own helper and logger.
    /// </summary>
    public class ParamWithTypeCreator
    {
        #region Fields

        /// <summary>
        /// Created on the first read of Instance; every later read returns this same object.
        /// </summary>
        private static ParamWithTypeCreator _instance;

        /// <summary>
        /// Stays null after the private constructor and is filled on first use by ParamHelper; an
        /// injected helper is kept as given.
        /// </summary>
        private IParamConverterHelper _paramHelper;

        #endregion

        #region Constructors

        private ParamWithTypeCreator()
        {
            // The helper is left unset here, so ParamHelper builds a default ParamConverterHelper
            // when it is first needed.
            Logger = APEnvironment.LogWrapper;
        }

        /// <summary>
        /// For testing.
        /// </summary>
        protected ParamWithTypeCreator(IParamConverterHelper paramConverterHelper, ILogWrapper logger)
        {
            _paramHelper = paramConverterHelper;
            Logger = logger;
        }

        #endregion

        #region Public Methods
        internal static ParamWithTypeCreator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ParamWithTypeCreator();
                }
                return _instance;
            }
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Can be null when injected, which is why RemoveInvalidTargetParam calls it with the
        /// null-conditional operator.
        /// </summary>
        private ILogWrapper Logger { get; }

        private IParamConverterHelper ParamHelper
        {
            get
            {
                if (_paramHelper == null)
                {
                    _paramHelper = new ParamConverterHelper();
                }
                return _paramHelper;
            }
        }

        /// <summary>
        /// Each failed check returns without creating anything, but a missing conversion mapping
        /// info throws from ConvertParameter, and an exception raised by the conversion script is
        /// rethrown to the caller.
        /// </summary>
        protected internal void Convert(IParameterSet sourceParamSet, IParameterSet2 targetParamSet, IParameter10 sourceParam, IParamConverterDeviceInfo sourceDeviceInfo, IParamConverterMappingInfo sourceMappingInfo, IParamConverterDeviceInfo targetDeviceInfo, IParamConverterMappingInfo targetMappingInfo)
        {
            // Get map element and map type
            var sourceTypeElements = sourceMappingInfo.TypeElements.Trim();
            // The trimmed strings are the keys into MappingTypes and also become the type of the
            // created target parameter.
            var targetTypeElements = targetMappingInfo.TypeElements.Trim();

            // On success this yields the ordered subelement identifier lists that
            // CreateTargetParam pairs by position.
            if (!CanCreateDeviceParam(sourceDeviceInfo, sourceParam, sourceTypeElements, targetTypeElements, targetDeviceInfo, out var sourceMappingList, out var targetMappingList))
            {
                return;
            }


            // This must run before the target is created, because the script can change source
            // subelement values that are then copied. A false script result skips the target
            // entirely.
            if (!ConvertParameter(sourceParamSet, sourceParam, sourceDeviceInfo, sourceMappingInfo))
            {
                return;
            }

            var createdParam = CreateTargetParam(sourceParam, sourceMappingInfo, sourceMappingList, sourceTypeElements, sourceDeviceInfo,
                targetDeviceInfo, targetParamSet, targetMappingInfo, targetMappingList, targetTypeElements);
            var paramId = createdParam.Item1;
            var targetParam = createdParam.Item2;

            // Validation runs only after the target is fully populated, and removal uses the id
            // computed in AddParameter.
            RemoveInvalidTargetParam(targetParamSet, targetDeviceInfo, targetMappingInfo, paramId, targetParam);
        }

        private bool CanCreateDeviceParam(IParamConverterDeviceInfo sourceDeviceInfo, IParameter10 sourceParam, string sourceTypeElements, string targetTypeElements, IParamConverterDeviceInfo targetDeviceInfo, out List<string> sourceMappingList, out List<string> targetMappingList)
        {
            // Assigned up front because an out parameter must be set before the early return
            // below.
            targetMappingList = new List<string>();
            if (!sourceDeviceInfo.MappingTypes.TryGetValue(sourceTypeElements, out sourceMappingList))
            {
                return false;
            }

            // If we do not have the mapping for the target type (OpenNET version) it means that the target device does not have this param
            if (!targetDeviceInfo.MappingTypes.TryGetValue(targetTypeElements, out targetMappingList))
            {
                return false;
            }

            // The sourceMapping list may not have the same amount of subElements if the parameter was configured differently.
            return sourceParam.HasSubElements && sourceMappingList.Count <= sourceParam.SubElements.Count;
        }

        /// <summary>
        /// Returns true when no ParamList is given, meaning nothing to convert. Otherwise it looks
        /// up the mapping info whose Id equals the first ParamList entry and throws if that lookup
        /// fails.
        /// </summary>
        private bool ConvertParameter(IParameterSet paramSet, IParameter10 param, IParamConverterDeviceInfo deviceInfo, IParamConverterMappingInfo mappingInfo)
        {
            // takes only the first param list (not relevant for now)
            if (mappingInfo.ParamList.Any() == false)
            {
                return true;
            }

            // Only the first entry selects the info; the ParamList of the info that is found later
            // supplies the param_ variables.
            var info = deviceInfo.MappingInfos.Find(mapping => mapping.Id == mappingInfo.ParamList.First());
            if (info == null)
            {
                throw new InvalidOperationException("The mapping info for conversion is missing");
            }

            return TryConvertParam(paramSet, param, info);
        }

        /// <summary>
        /// An empty or whitespace Source script counts as success. A parameter without subelements
        /// throws, because the script variables come from subelements.
        /// </summary>
        private bool TryConvertParam(IParameterSet paramSet, IParameter10 param, IParamConverterMappingInfo conversionInfo)
        {
            //check for conversion script
            var sourceScript = conversionInfo.Source.Trim();
            if (string.IsNullOrEmpty(sourceScript))
            {
                return true;
            }

            if (!param.HasSubElements)
            {
                throw new InvalidOperationException("The parameter does not have any sub elements");
            }

            // Gather all subElement values
            GetSubElementIdentifiersValues(param, conversionInfo, true, out var evaluator, out var originalVariables);
            // Gather all relevant param values
            GetParamListMappingParamValues(paramSet, conversionInfo, evaluator);


            // Execute script
            try
            {
                return ConvertSubElementValues(param, sourceScript, evaluator, originalVariables);
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Gathers all subElement Values using IdentifierMapping
        /// </summary>
        /// <param name="param">Param to get subElemenet values from</param>
        /// <param name="mappingInfo">conversionInfo or validationInfo from mapping</param>
        /// <param name="ignoreNotExist">if false, returns false as soon as a subElement does not exist</param>
        /// <param name="evaluator">evaluator holding the gathered values as variables</param>
        /// <param name="originalVariables">the gathered values before script execution</param>
        /// <returns>true if all subElements are found</returns>
        private bool GetSubElementIdentifiersValues(IParameter param, IParamConverterMappingInfo mappingInfo, bool ignoreNotExist, out ExpressionEvaluator evaluator, out Dictionary<string, object> originalVariables)
        {
            // A new evaluator for each call keeps variables from one parameter out of the next.
            // The two dictionaries share keys, so an identifier that appears twice in TypeElements
            // makes Add throw.
            evaluator = new ExpressionEvaluator();
            originalVariables = new Dictionary<string, object>();

            // Set variables
            foreach (var typeElement in ParamHelper.SplitTypeElements(mappingInfo.TypeElements))
            {
                if (param.SubElements.Contains(typeElement))
                {
                    // The stored string value is converted using the subelement's own base type,
                    // so the script sees typed values rather than text.
                    var value = ParamHelper.ConvertFromIECValue(param.SubElements[typeElement].Value, param.SubElements[typeElement].BaseType);
                    evaluator.Variables.Add(typeElement, value);
                    originalVariables.Add(typeElement, value);
                }
                else if (!ignoreNotExist)
                {
                    // Returning here leaves the evaluator only partly filled; IsValidParam treats
                    // this false as an error.
                    return false;
                }
            }

            return true;
        }

        private void GetParamListMappingParamValues(IParameterSet paramSet, IParamConverterMappingInfo info, ExpressionEvaluator evaluator)
        {
            // Ids absent from the set and parameters without a base type are skipped silently, so
            // the script must not rely on their variables.
            foreach (long paramId in info.ParamList)
            {
                if (paramSet.Contains(paramId))
                {
                    var paramListMappingParam = paramSet.GetParameter(paramId);
                    if ((paramListMappingParam as IDataElement2).HasBaseType)
                    {
                        var value = ParamHelper.ConvertFromIECValue(paramListMappingParam.Value, paramListMappingParam.BaseType);
                        evaluator.Variables.Add(string.Format("param_{0}", paramId), value);
                    }
                }
            }
        }

        /// <summary>
        /// Order matters: the parameter must exist before either copy step can write into its
        /// subelements. The positional copy runs before the index-based copy.
        /// </summary>
        private Tuple<long, IParameter> CreateTargetParam(IParameter10 sourceParam, IParamConverterMappingInfo sourceMappingInfo,
            List<string> sourceMappingList, string sourceTypeElements, IParamConverterDeviceInfo sourceDeviceInfo, IParamConverterDeviceInfo targetDeviceInfo,
            IParameterSet2 targetParamSet, IParamConverterMappingInfo targetMappingInfo, List<string> targetMappingList, string targetTypeElements)
        {
            AddParameter(sourceParam, sourceMappingInfo, targetParamSet, targetMappingInfo, targetTypeElements, out long paramId, out IParameter targetParam);

            // add subElements
            ConvertSubElementValues(sourceParam, sourceMappingList, sourceTypeElements, sourceDeviceInfo, targetDeviceInfo, targetMappingList, targetTypeElements, targetParam);

            ParamHelper.ConvertSubElementValuesByIndex(null, sourceParam as IDataElement8, targetParamSet, targetParam as IDataElement8, false);
            return new Tuple<long, IParameter>(paramId, targetParam);
        }

        private void AddParameter(IParameter10 sourceParam, IParamConverterMappingInfo sourceMappingInfo, IParameterSet2 targetParamSet,
            IParamConverterMappingInfo targetMappingInfo, string targetTypeElements, out long paramId, out IParameter targetParam)
        {
            // The id is mapped through its position. The source id gives an index in the source
            // mapping, and that index gives the id in the target mapping.
            paramId = GetParamId(sourceParam.Id, sourceMappingInfo, targetMappingInfo);

            IStringTable stringTable = targetParamSet.StringTable;
            // Both empty strings are passed for every reference, so the target strings are built
            // from the source's visible name and description text.
            string namespaceUri = string.Empty, stringResourceId = string.Empty;
            IStringRef visibleName = stringTable.CreateStringRef(namespaceUri, stringResourceId, sourceParam.VisibleName);
            IStringRef description = stringTable.CreateStringRef(namespaceUri, stringResourceId, sourceParam.Description);

            // The new parameter gets read/write access, no channel, and the trimmed target type
            // elements as its type.
            targetParam = targetParamSet.AddParameter(paramId, visibleName, description,
                AccessRight.ReadWrite, AccessRight.ReadWrite, ChannelType.None, targetTypeElements, null);

            targetParam.UserComment = sourceParam.UserComment;
        }

        private long GetParamId(long paramId, IParamConverterMappingInfo sourceMappingInfo, IParamConverterMappingInfo targetMappingInfo)
        {
            var paramIndex = ParamHelper.GetParamIndex(paramId, sourceMappingInfo);
            return ParamHelper.GetParamId(paramIndex, targetMappingInfo);
        }

        private void ConvertSubElementValues(IParameter10 sourceParam, List<string> sourceMappingList, string sourceTypeElements,
            IParamConverterDeviceInfo sourceDeviceInfo, IParamConverterDeviceInfo targetDeviceInfo,
            List<string> targetMappingList, string targetTypeElements, IParameter targetParam)
        {
            // Pairs identifiers by position, so the i-th source identifier feeds the i-th target
            // identifier. Target identifiers past the end of sourceMappingList keep their values.
            for (int i = 0; i < targetMappingList.Count && i < sourceMappingList.Count; i++)
            {
                // There might be the case where the source parameter has only a few of the subElements
                var sourceSubElement = sourceParam.SubElements[sourceMappingList[i]];
                // Both indexers look up by identifier. CanCreateDeviceParam only checked counts,
                // not that these identifiers exist.
                var targetSubElement = targetParam.SubElements[targetMappingList[i]];

                // Paths take the form typeElements:identifier, for example X:y, which lets the
                // helper find the per-element mapping.
                var dataElementPath = sourceTypeElements + ":" + sourceSubElement.Identifier;
                var dataTargetElementPath = targetTypeElements + ":" + targetSubElement.Identifier;

                ParamHelper.ConvertSubElementValuesByMappingInfo(dataElementPath, dataTargetElementPath, sourceSubElement as IDataElement7, targetSubElement as IDataElement7, sourceDeviceInfo, targetDeviceInfo);
            }
        }


        /// <summary>
        /// The script's result is converted to bool, and false means nothing is written back. After
        /// a true result, only variables that existed before the script and now hold a different
        /// value are stored, as invariant-culture strings. For example, if a is 5 and the script
        /// sets it to 7.5, the subelement gets "7.5". New variables created by the script are
        /// dropped.
        /// </summary>
        private static bool ConvertSubElementValues(IParameter10 param, string sourceScript, ExpressionEvaluator evaluator, Dictionary<string, object> originalVariables)
        {
            if (System.Convert.ToBoolean(evaluator.ScriptEvaluate(sourceScript)) == false)
            {
                return false;
            }

            // Assign values
            foreach (var keyValuePair in originalVariables)
            {
                var value = evaluator.Variables[keyValuePair.Key];
                // Equals compares the boxed values, so a change of type alone, such as int 5
                // becoming double 5.0, also counts as a change and is written.
                if (param.SubElements.Contains(keyValuePair.Key) && !keyValuePair.Value.Equals(value))
                {
                    param.SubElements[keyValuePair.Key].Value = System.Convert.ToString(value, CultureInfo.InvariantCulture);
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the Target script. An empty script or a parameter without subelements counts as
        /// valid.
        /// </summary>
        private bool IsValidParam(IParameter param, IParamConverterMappingInfo validationInfo)
        {
            //check for validation script
            var script = validationInfo.Target.Trim();
            if (string.IsNullOrEmpty(script))
            {
                return true;
            }

            if (!param.HasSubElements)
            {
                return true;
            }

            // Gather all subElement values
            if (!GetSubElementIdentifiersValues(param, validationInfo, false, out var evaluator, out var originalVariables))
            {
                throw new InvalidOperationException("The parameter subElement for validation is missing");
            }

            // Execute script
            try
            {
                // Here script failures are not rethrown: they are logged and the parameter is
                // treated as invalid.
                return System.Convert.ToBoolean(evaluator.ScriptEvaluate(script));
            }
            catch (Exception ex)
            {
                // This logs through APEnvironment.LogWrapper directly, not through the Logger
                // property, so an injected logger does not receive it.
                APEnvironment.LogWrapper.Error(string.Empty, ex.Message, ex);
                return false;
            }
        }

        /// <summary>
        /// Unlike ConvertParameter, a missing mapping info here does not throw; the target
        /// parameter is simply kept.
        /// </summary>
        private void RemoveInvalidTargetParam(IParameterSet2 targetParamSet, IParamConverterDeviceInfo targetDeviceInfo, IParamConverterMappingInfo targetMappingInfo, long paramId, IParameter targetParam)
        {
            // takes only the first param list (not relevant for now)
            if (!targetMappingInfo.ParamList.Any())
            {
                return;
            }

            var info = targetDeviceInfo.MappingInfos.Find(mapping => mapping.Id == targetMappingInfo.ParamList.First());
            if (info != null && !IsValidParam(targetParam, info))
            {
                targetParamSet.RemoveParameter(paramId);
                // The warning names the parameter by the visible name copied from the source.
                Logger?.Warn(string.Empty, string.Format("The parameter {0} could not be converted because it is invalid.", targetParam.VisibleName));
            }
        }

        #endregion
    }
}
