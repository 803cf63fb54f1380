/*
 * Copies parameter values from a source device object to a target, either whole objects under a
 * parent or single data elements, and adjusts bus cycle task settings, variable options and
 * structures with enum elements.
 */
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.Interface
{
   public interface IParameterConverter
    {
        void ConvertParameter(IDeviceObject parentDeviceObject, IDeviceObject sourceDeviceObject, IDeviceObject targetDeviceObject, bool checkOfflineAccess = true);
        void ConvertParameter(IDataElement7 sourceDataElement, IDataElement7 targetDataElement);

        //default device fieldbus will swap cycle, and related task interval parammeter
        //the transfer function call it.
        IParameterConverter UpdateBusCycleTaskSetting(IDeviceObject5 sourceDeviceObj, IDeviceObject5 targetDeviceObj);

        /// <summary>
        /// Like UpdateBusCycleTaskSetting, it returns a converter, so the two calls can be written
        /// as a chain.
        /// </summary>
        IParameterConverter UpdateVarOption(IDeviceObject5 srcParentDeviceObj, IDeviceObject5 sourceDeviceObj, IDeviceObject5 targetDeviceObj);

        void ConvertStructureWithEnumDataElement(IDeviceObject parentDeviceObject, IDeviceObject5 sourceDeviceObj, IDeviceObject5 targetDeviceObj);
    }
}
