/*
 * Converts one target parameter from a source parameter chosen by Id through the helper's
 * mapping-info sub-element conversion. Check first decides from the target's access right whether
 * a source is required and whether it is worth copying. Conversion failures are logged as warnings
 * instead of being thrown.
 */
using System;
using PELTELOR.ElreVia.DeviceObject;
using static PelreLin.FenlaRex.Core.APEnvironment;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces;
using PelreLin.FenlaRex.Core.Interface;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters
{
    public class SrcParamMappingParamValueConverter
    {
        #region 私有变量

        /// <summary>
        /// Shared instance, built lazily by Instance without locking.
        /// </summary>
        private static SrcParamMappingParamValueConverter _instance;
        private IParamConverterHelper _paramHelper;

        #endregion

        private SrcParamMappingParamValueConverter()
        {
        }

        protected SrcParamMappingParamValueConverter(IParamConverterHelper paramHelper)
        {
            // Subclasses can inject a helper; otherwise ParamHelper creates ParamConverterHelper
            // on first use.
            _paramHelper = paramHelper;
        }

        #region 属性

        #region 实例
        internal static SrcParamMappingParamValueConverter Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SrcParamMappingParamValueConverter();
                }

                return _instance;
            }
        }
        #endregion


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
        #endregion

        protected internal void Convert(IParameterSet sourceParamSet, long sourceParamId,
            IParameter10 targetParam, IParamConverterDeviceInfo sourceDeviceInfo,
            IParamConverterDeviceInfo targetDeviceInfo)
        {
            // Check also yields the source parameter, cast to IParameter10, so the conversion can
            // use its ParamType.
            if (!Check(sourceParamSet, sourceParamId, targetParam, out var sourceParam))
            {
                return;
            }

            try
            {
                ParamHelper.ConvertSubElementValuesByMappingInfo(sourceParam.ParamType,
                    targetParam.ParamType, sourceParam as IDataElement7, targetParam as IDataElement7,
                    sourceDeviceInfo, targetDeviceInfo);
            }
            catch (Exception error)
            {
                // Any exception from the conversion is reduced to a warning naming the target
                // parameter, and processing continues with the caller.
                LogWrapper.Warn(string.Empty,
                    $"The parameter {((IDataElement)targetParam).VisibleName} could not be converted. Reason: {error.Message}");
            }
        }

        private bool Check(IParameterSet sourceParamSet, long sourceParamId, IParameter10 targetParam,
            out IParameter10 sourceParam)
        {
            sourceParam = null;
            // The target's access right decides which rules apply below.
            var accessRight = targetParam.GetAccessRight(false);
            // Only a ReadWrite target logs a missing source. For other targets, a missing source
            // is rejected by the next test without logging.
            if (!sourceParamSet.Contains(sourceParamId) && accessRight == AccessRight.ReadWrite)
            {
                LogWrapper.Info(string.Empty,
                    $"The parameter {((IDataElement)targetParam).VisibleName} could not be found.");
                return false;
            }

            // The result may be null when the Id is absent or the parameter is not an
            // IParameter10.
            sourceParam = sourceParamSet.GetParameter(sourceParamId) as IParameter10;
            // A non-ReadWrite target is converted only if the source exists, has the same access
            // right and holds a value different from its default. For example, a read-only source
            // still at its default leaves the target alone.
            if (accessRight != AccessRight.ReadWrite &&
                (sourceParam == null ||
                 accessRight != sourceParam.GetAccessRight(false) ||
                 string.Equals(sourceParam.Value, sourceParam.DefaultValue)))
            {
                return false;
            }

            return true;
        }
    }
}
