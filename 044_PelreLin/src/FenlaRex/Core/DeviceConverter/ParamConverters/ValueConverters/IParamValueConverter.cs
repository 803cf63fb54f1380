namespace PelreLin.FenlaRex.Core.DeviceConverter.ParamConverters.ValueConverters
{
    /// <summary>
    /// One value conversion step. It returns true when the step succeeds.
    /// </summary>
    public interface IParamValueConverter
    {
        /// <summary>
        /// Execute convert
        /// </summary>
        /// <returns>执行是否成功</returns>
        bool Execute();
    }
}
