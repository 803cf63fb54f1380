using PelreLin.FenlaRex.Core.DeviceConverter.Process;

namespace PelreLin.FenlaRex.Core.DeviceConverter.ProcessInterface
{
    /// <summary>
    /// Execute should run only when Check returns true.
    /// </summary>
    public interface IBaseDeviceUpdateRequestTask
    {
        IDeviceUpdateRequestParameter RequestParameter { get; }

        /// <summary>
        /// Check request
        /// </summary>
        /// <returns>check true则执行,false不执行</returns>
        bool Check();

        /// <summary>
        /// execute process
        /// </summary>
        State Execute();
    }
}
