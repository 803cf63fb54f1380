namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers
{
    /// <summary>
    /// Config Param Set, can only read parameter values
    /// </summary>
    public interface IConfigParamSet
    {
        /// <summary>
        /// Check before GetValue when a parameter may be absent.
        /// </summary>
        bool ContainsParam(string paramName);
        string GetValue(string paramName);
    }
}
