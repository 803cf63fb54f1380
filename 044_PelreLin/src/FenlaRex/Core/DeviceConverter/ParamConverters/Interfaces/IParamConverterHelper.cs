using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services.DeviceConverter.DeviceMapping;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces
{
    /// <summary>
    /// Represents a parameter converter helper
    /// </summary>
    public interface IParamConverterHelper
    {
        /// <summary>
        /// Gets a param guid(id) from mapping information by index
        /// </summary>
        long GetParamId(int index, IParamConverterMappingInfo mappingInfo);

        /// <summary>
        /// The reverse of GetParamId for the same mapping information.
        /// </summary>
        int GetParamIndex(long paramId, IParamConverterMappingInfo mappingInfo);

        /// <summary>
        /// Converts a value from IEC format to .Net
        /// </summary>
        object ConvertFromIECValue(string value, string baseType);

        /// <summary>
        /// Splits a element string witch separates by ';'
        /// </summary>
        string[] SplitTypeElements(string typeElements);

        /// <summary>
        /// Converts sub-element values by mapping data element and index in mapping information
        /// </summary>
        bool ConvertSubElementValuesByIndex(IDeviceMapping deviceMapping, IDataElement8 sourceDataElement, IParameterSet2 targetParamSet, IDataElement8 targetDataElement, bool isToConvertOfflineAccessRight);

        /// <summary>
        /// Converts sub-element values by mapping information of device param set
        /// </summary>
        /// <param name="sourceDataElement">source param</param>
        /// <param name="targetDataElement">target param</param>
        void ConvertSubElementValuesByMappingInfo(string sourceTypePath, string targetTypePath, IDataElement7 sourceDataElement, IDataElement7 targetDataElement, IParamConverterDeviceInfo sourceDeviceInfo, IParamConverterDeviceInfo targetDeviceInfo);

        /// <summary>
        /// Converts param values 
        /// </summary>
        void ConvertParamValues(IParameter sourceParam, IParameter targetParam, bool checkOfflineAccess = true);

        /// <summary>
        /// Converts sub-element values by identifier
        /// </summary>
        void ConvertSubElementValuesByIdentifier(IDataElement7 sourceDataElement, IDataElement7 targetDataElement);
    }
}
