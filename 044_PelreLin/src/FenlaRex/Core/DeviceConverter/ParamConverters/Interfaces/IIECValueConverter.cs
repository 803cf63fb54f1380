using PELTELOR.ElreVia.Core.LanguageModel;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces
{
    /// <summary>
    /// Converter for common gateway types to other type
    /// </summary>
    public interface IIECValueConverter
    {
        /// <summary>
        /// Transform IEC value to normal value.
        /// </summary>
        /// <param name="value">iec value must be begin with quote '</param>
        /// <returns>normal value.</returns>
        object ConvertFromIECValue(string value, TypeClass typeClass);

        /// <summary>
        /// Get IEC converter
        /// </summary>
        IConverterFromIEC GetConverterFromIEC();
    }
}
