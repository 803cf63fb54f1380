/*
 * Fills a target parameter's values from the parameter with the same id in a source parameter set.
 * Null arguments throw ArgumentException. A missing source parameter ends the call without change.
 * The helper then copies values from the found parameter. A shared Instance built through the
 * private constructor creates its helper on first use, while the protected constructor lets a
 * subclass supply one.
 */
using PELTELOR.ElreVia.CmpAppForce;
using PELTELOR.ElreVia.CommonAppStringsForce;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Module;
using PELTELOR.ElreVia.CoreAppForce;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces;
using System;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    /// <summary>
    /// 不存在父级参数映射的参数值转换器
    /// </summary>
    public class NonSrcParamMappingParamValueConverter
    {
        private static NonSrcParamMappingParamValueConverter _instance;
        private IParamConverterHelper _paramHelper;
        private NonSrcParamMappingParamValueConverter() { }

        /// <summary>
        /// Protected, so an injected helper is only possible from a derived class. Instance always
        /// takes the private parameterless path.
        /// </summary>
        protected NonSrcParamMappingParamValueConverter(IParamConverterHelper paramHelper)
        {
            this._paramHelper = paramHelper;
        }

        internal static NonSrcParamMappingParamValueConverter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new NonSrcParamMappingParamValueConverter();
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
        /// 非源映射参数值转换
        /// </summary>
        /// <param name="sourceParamSet">源参数集</param>
        /// <param name="targetParam">目标参数</param>
        public void Convert(IParameterSet sourceParamSet, IParameter targetParam)
        {
            IParameter sourceParam;
            if (!Check(sourceParamSet, targetParam, out sourceParam))
            {
                return;
              }
            // The final true is passed through unchanged to the helper's ConvertParamValues.
            ParamHelper.ConvertParamValues(sourceParam, targetParam, true);
        }

        /// <summary>
        /// 校验参数
        /// </summary>
        private bool Check(IParameterSet sourceParamSet, IParameter targetParam, out IParameter sourceParam)
        {
            sourceParam = null;
            if (sourceParamSet == null)
            {
                throw new ArgumentException("parameterSet is null!");
            }
            if (targetParam == null)
            {
                throw new ArgumentException("targetParam is null!");
            }
            // Matching is by id alone; the names of the two parameters are not compared.
            sourceParam = GetParam(sourceParamSet, targetParam.Id);
            if (sourceParam == null)
            {
                // The "not found" message is logged only for targets whose GetAccessRight(false)
                // is ReadWrite. For any other access right, a missing source parameter is skipped
                // silently.
                if (targetParam.GetAccessRight(false) == AccessRight.ReadWrite)
                {
                    APEnvironment.LogWrapper.Info(string.Empty, string.Format("The parameter {0} could not be found.", targetParam.VisibleName));
                }
                return false;
            }
            return true;
        }

        private IParameter GetParam(IParameterSet sourceParamSet, long targetParamId)
        {
            // Contains is checked first, so an absent id returns null here instead of calling
            // GetParameter with it.
            if (sourceParamSet.Contains(targetParamId))
            {
                return sourceParamSet.GetParameter(targetParamId);
            }
            return null;
        }
    }
}
