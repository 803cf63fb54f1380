using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.Interfaces
{
    /// <summary>
    /// Checks a proposed value before it is written to a parameter.
    /// </summary>
    public interface IParamValidator
    {
        /// <summary>
        /// Check is a param value valid
        /// </summary>
        /// <returns>Return true if param value is satisfy to the conditions, otherwise return false</returns>
        bool IsValidParamValue(IDataElement param, string newParameterValue);
    }
}
