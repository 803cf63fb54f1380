/*
 * Builds I/O mapping parameters in a target parameter set from one source parameter, driven by
 * mapping expressions in the device infos. Check keeps the source device's mappings for the given
 * connector that have a Source expression. For each one, the Source expression, evaluated with the
 * variable id, yields an index. The mapping with the same Id in the target device info supplies a
 * Target expression. That expression is evaluated with index, and sometimes with sub-element
 * values of a config parameter, to get the new parameter id. The parameter is then added with the
 * source's names, rights and types. Any exception raised during conversion is logged in
 * CreateIOMappingParams and goes no further.
 */
using PELTELOR.ElreVia.CmpAppForce;
using PELTELOR.ElreVia.CommonAppStringsForce;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Module;
using PELTELOR.ElreVia.CoreAppForce;
using PELTELOR.ElreVia.DeviceObject;
using CodingSeb.ExpressionEvaluator;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces;
using IO;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    /// <summary>
    /// I/O分度参数生成
    /// </summary>
    public class IOMappingParamsCreator
    {
        private static IOMappingParamsCreator _instance;
        private IParamConverterHelper _paramHelper;

        private IOMappingParamsCreator() { }

        /// <summary>
        /// Lets a caller supply the helper; the parameterless path used by Instance falls back to a
        /// ParamConverterHelper created lazily by ParamHelper.
        /// </summary>
        protected internal IOMappingParamsCreator(IParamConverterHelper paramHelper)
        {
            this._paramHelper = paramHelper;
        }

        internal static IOMappingParamsCreator Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new IOMappingParamsCreator();
                }
                return _instance;
            }
        }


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
        /// 生成I/O分度参数
        /// </summary>
        protected internal void CreateIOMappingParams(int sourceConnectorId, IParameter10 sourceParam, IParameterSet2 targetParamSet, Interface.IParamConverterDeviceInfo sourceDeviceInfo, Interface.IParamConverterDeviceInfo targetDeviceInfo)
        {
            IEnumerable<Interface.IParamConverterMappingInfo> foundMappingList;
            // Returns with nothing added when the source device has no usable mapping for this
            // connector.
            if (!Check(sourceConnectorId, sourceDeviceInfo, out foundMappingList))
            {
                return;
            }
            try
            {
                ConvertParams(sourceParam, targetParamSet, targetDeviceInfo, foundMappingList);
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(string.Empty, ex.Message, ex);
            }
        }

        private bool Check(int sourceConnectorId, Interface.IParamConverterDeviceInfo sourceDeviceInfo, out IEnumerable<Interface.IParamConverterMappingInfo> foundMappingList)
        {
            // Where returns a deferred query, so the filter runs again each time the sequence is
            // enumerated: once for Any here and again in ConvertParams.
            foundMappingList = sourceDeviceInfo.MappingInfos.Where(mapping => mapping.ConnectorId == sourceConnectorId && !string.IsNullOrEmpty(mapping.Source));
            return foundMappingList.Any();
        }

        private void ConvertParams(IParameter10 sourceParam, IParameterSet2 targetParamSet, Interface.IParamConverterDeviceInfo targetDeviceInfo, IEnumerable<Interface.IParamConverterMappingInfo> foundMappingList)
        {
            foreach (var foundMapping in foundMappingList)
            {
                int index = GetIOParamIndex(sourceParam.Id, foundMapping);
                Interface.IParamConverterMappingInfo targetDeviceInfoMappingInfo;
                // A negative index from the Source expression, or no target mapping with the same
                // Id, skips that mapping without error.
                if (index >= 0 && ConverterConfig.FindMappingById(targetDeviceInfo, foundMapping.Id, out targetDeviceInfoMappingInfo))
                {
                    ConvertParam(sourceParam, targetParamSet, targetDeviceInfo, index, targetDeviceInfoMappingInfo);
                }
            }
        }

        private void ConvertParam(IParameter10 sourceParam, IParameterSet2 targetParamSet, Interface.IParamConverterDeviceInfo targetDeviceInfo, int index, Interface.IParamConverterMappingInfo targetMappingInfo)
        {
            long ParamId = GetIOParamId(index, targetParamSet, targetDeviceInfo, targetMappingInfo);
            IStringTable stringTable = targetParamSet.StringTable;
            IStringRef strVisibleName = stringTable.CreateStringRef(string.Empty, string.Empty, sourceParam.VisibleName);
            IStringRef strDescription = stringTable.CreateStringRef(string.Empty, string.Empty, sourceParam.Description);
            // Visible name and description are rebuilt as string refs in the target set's own
            // string table. Access rights, channel type and parameter type are copied from the
            // source parameter.
            IParameter resultParam = targetParamSet.AddParameter(ParamId, strVisibleName, strDescription, sourceParam.GetAccessRight(true), sourceParam.GetAccessRight(false),
                     sourceParam.ChannelType, sourceParam.ParamType, null);
            // The "as" casts yield null for a parameter that does not implement IDataElement8, and
            // that null is passed straight to the helper.
            ParamHelper.ConvertSubElementValuesByIndex(null, sourceParam as IDataElement8, targetParamSet, resultParam as IDataElement8, true);
        }

        private int GetIOParamIndex(long paramId, Interface.IParamConverterMappingInfo mappingInfo)
        {
            if (string.IsNullOrEmpty(mappingInfo.Source))
            {
                throw new InvalidOperationException("Source is undefined");
            }
            CodingSeb.ExpressionEvaluator.ExpressionEvaluator evaluator = new CodingSeb.ExpressionEvaluator.ExpressionEvaluator();
            // Convert.ToUInt32 throws OverflowException for a negative id or one above
            // uint.MaxValue. This happens outside the try, so that exception is not logged here
            // and reaches the catch in CreateIOMappingParams.
            evaluator.Variables.Add("id", Convert.ToUInt32(paramId));
            try
            {
                // For example, a Source of "id - 1000" with id 1005 evaluates to 5. A result that
                // cannot become an Int32 throws, is logged, and is rethrown.
                return Convert.ToInt32(evaluator.ScriptEvaluate(mappingInfo.Source));
            }
            catch (Exception ex)
            {
                APEnvironment.LogWrapper.Error(string.Empty, ex.Message, ex);
                throw ex;
            }
        }

        private long GetIOParamId(int index, IParameterSet paramSet, Interface.IParamConverterDeviceInfo deviceInfo, Interface.IParamConverterMappingInfo targetDeviceInfoMappingInfo)
        {
            if (string.IsNullOrEmpty(targetDeviceInfoMappingInfo.Target))
            {
                throw new InvalidOperationException("Target is undefined");
            }
            CodingSeb.ExpressionEvaluator.ExpressionEvaluator evaluator = GetEvaluator(index, paramSet, deviceInfo, targetDeviceInfoMappingInfo);
            try
            {
                // For example, a Target of "index + 4000" with index 5 gives 4005, which becomes
                // the id of the added parameter.
                var ParamId = Convert.ToInt64(evaluator.ScriptEvaluate(targetDeviceInfoMappingInfo.Target));
                return ParamId;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
       
        private CodingSeb.ExpressionEvaluator.ExpressionEvaluator GetEvaluator(int index, IParameterSet paramSet, Interface.IParamConverterDeviceInfo deviceInfo, Interface.IParamConverterMappingInfo targetDeviceInfoMappingInfo)
        {
            CodingSeb.ExpressionEvaluator.ExpressionEvaluator evaluator = new CodingSeb.ExpressionEvaluator.ExpressionEvaluator();
            evaluator.Variables.Add("index", index);
            // With no ParamList entries or blank TypeElements, only the index variable is
            // available to the Target expression.
            if (!targetDeviceInfoMappingInfo.ParamList.Any())
            {
                return evaluator;
            }
            var typeElementsStr = targetDeviceInfoMappingInfo.TypeElements.Trim();
            if (string.IsNullOrEmpty(typeElementsStr))
            {
                return evaluator;
            }
            // Only the first ParamList entry is used. It names the mapping whose id formula,
            // applied to the same index, locates the config parameter in the target set.
            var mappingInfo = deviceInfo.MappingInfos.Find(mapping => mapping.Id == targetDeviceInfoMappingInfo.ParamList.First());
            if (mappingInfo == null)
            {
                throw new InvalidOperationException("The config mapping for IO parameter is missing");
            }
            var ParamId = ParamHelper.GetParamId(index, mappingInfo);
            IParameter configParam = paramSet.GetParameter(ParamId);
            // The config parameter must already exist in the target set and be structured.
            // Otherwise its sub-element values cannot be supplied, and the whole conversion is
            // abandoned.
            if (configParam == null || !configParam.HasSubElements)
            {
                throw new InvalidOperationException("The config parameter is missing");
            }
            GetSubElementValues(evaluator, typeElementsStr, configParam);
            return evaluator;
        }

        private void GetSubElementValues(CodingSeb.ExpressionEvaluator.ExpressionEvaluator evaluator, string typeElements, IParameter configParam)
        {
            // Every listed sub-element must exist. Each one becomes an evaluator variable under
            // its own name, holding its IEC value converted by the helper according to its base
            // type.
            var subElementNames = ParamHelper.SplitTypeElements(typeElements);
            foreach (var subElementName in subElementNames)
            {
                if (!configParam.SubElements.Contains(subElementName))
                {
                    throw new InvalidOperationException("The subElement in config parameter is missing");
                }
                var value = ParamHelper.ConvertFromIECValue(configParam.SubElements[subElementName].Value, configParam.SubElements[subElementName].BaseType); ;
                evaluator.Variables.Add(subElementName, value);
            }
        }
    }
}
