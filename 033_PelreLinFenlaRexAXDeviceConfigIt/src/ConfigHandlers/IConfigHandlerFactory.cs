namespace PelreLin.FenlaRex.AXDeviceConfig.Itf.ConfigHandlers
{
    /// <summary>
    /// Transform a string to a device config handler
    /// </summary>
    public interface IConfigHandlerFactory
    {
        /// <summary>
        /// Maps an operation type string to its handler, the same string a handler exposes as
        /// OperationType.
        /// </summary>
        IDeviceConfigHandler GetDeviceConfigHandler(string operationType);
    }
}
