namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers
{
    /// <summary>
    /// Second generation of Config Param Set, can add and/or change parameter values
    /// </summary>
    public interface IConfigParamSet2 : IConfigParamSet
    {
        /// <summary>
        /// Returns false when the value could not be set or added.
        /// </summary>
        bool SetValue(string paramName, string value);
    }
}
