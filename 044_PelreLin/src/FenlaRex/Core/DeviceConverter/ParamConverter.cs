/*
 * Routes device-parameter conversion requests to separate converter singletons and to a helper,
 * adding no logic of its own. Callers reach it through the shared Instance. Whole-device
 * conversion and enum-structure conversion go to DeviceParamsUpdater. Sub-element value copying
 * goes to the helper. The bus-cycle task and variable-option updates return this, so calls can be
 * chained on one converter.
 */
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters;
using PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces;
using PelreLin.FenlaRex.Core.Interface;
using System;
using System.Text;

namespace PelreLin.FenlaRex.Core.DeviceConverter
{
    /// <summary>
    /// 設備轉換器
    /// </summary>
    public class ParamConverter : IParameterConverter
    {
        /// <summary>
        /// Returns the instance created by the static initializer; the ?? only builds a new one if
        /// the field is still null.
        /// </summary>
        public static IParameterConverter Instance { get => _instance ?? (_instance = new ParamConverter()); }
        private static IParameterConverter _instance = new ParamConverter();

        /// <summary>
        /// 參數轉換輔助幫手
        /// </summary>
        private IParamConverterHelper ParamHelper { get => _paramHelper ?? (_paramHelper = new ParamConverterHelper()); }
        /// <summary>
        /// Stays null until ParamHelper is first read, then holds the helper that this instance
        /// reuses for every later call.
        /// </summary>
        private IParamConverterHelper _paramHelper;

        /// <summary>
        /// 轉換設備參數
        /// </summary>
        /// <param name="parentDeviceObject"></param>
        /// <param name="sourceDeviceObject">來源設備物件</param>
        /// <param name="targetDeviceObject">目的設備物件</param>
        public void ConvertParameter(IDeviceObject parentDeviceObject, IDeviceObject sourceDeviceObject, IDeviceObject targetDeviceObject, bool checkOfflineAccess)
        {
            // The as casts yield null for any object that does not implement IDeviceObject5, and
            // that null is passed on unchanged.
            DeviceParamsUpdater.Instance.Convert(parentDeviceObject as IDeviceObject5, sourceDeviceObject as IDeviceObject5, targetDeviceObject as IDeviceObject5, checkOfflineAccess);
        }

        /// <summary>
        /// 設定物件內子物件的值
        /// </summary>
        /// <param name="sourceDataElement"></param>
        /// <param name="targetDataElement"></param>
        public void ConvertParameter(IDataElement7 sourceDataElement, IDataElement7 targetDataElement)
        {
            // Matching between the source and target sub-elements is left entirely to the helper.
            ParamHelper.ConvertSubElementValuesByIdentifier(sourceDataElement, targetDataElement);
        }

        /// <summary>
        /// 更新 BusCycle task 設定 的參數
        /// </summary>
        /// <param name="sourceDeviceObj"></param>
        /// <param name="targetDeviceObj"></param>
        /// <returns></returns>
        public IParameterConverter UpdateBusCycleTaskSetting(IDeviceObject5 sourceDeviceObj, IDeviceObject5 targetDeviceObj)
        {
            BusCycleTaskConverter.Instance.Convert(sourceDeviceObj, targetDeviceObj);

            // Returning this lets a caller chain this call with UpdateVarOption on the same
            // converter.
            return this;
        }
        
        public IParameterConverter UpdateVarOption(IDeviceObject5 srcParentDeviceObj, IDeviceObject5 sourceDeviceObj, IDeviceObject5 targetDeviceObj)
        {
            UpdateVarOptionConverter.Instance.Convert(srcParentDeviceObj, sourceDeviceObj, targetDeviceObj);

            return this;
        }

        /// <summary>
        /// 轉換含有 Enumerator DataElement 的 ST-Based ArrayStructure
        /// </summary>
        /// <param name="sourceDeviceObj"></param>
        /// <param name="targetDeviceObj"></param>
        public void ConvertStructureWithEnumDataElement(IDeviceObject parentDeviceObject, IDeviceObject5 sourceDeviceObj, IDeviceObject5 targetDeviceObj)
        {
            // Unlike the other overload, parentDeviceObject is passed as IDeviceObject without a
            // cast.
            DeviceParamsUpdater.Instance.ConvertDifferTypePara(parentDeviceObject, sourceDeviceObj, targetDeviceObj);
        }
    }
}
