namespace PelreLin.FenlaRex.Core.Interface
{
    /// <summary>
    /// Dia device information needed for validating fieldbus slaves
    /// </summary>
    public interface IDiaValidateInfo
    {
        /// <summary>
        /// IsSpecialDevice
        /// If the node is charge as SpecialDevice
        /// </summary>
        bool IsSpecialDevice { get; }

        /// <summary>
        /// IoNum
        /// Device Module IoNum
        /// </summary>
        int IoNum { get; }

        /// <summary>
        /// CheckSpecialDevice
        /// If this node need to check if the IO is over the maximum value set by the project
        /// </summary>
        bool CheckSpecialDevice { get; }

        /// <summary>
        /// MaxIoNum
        /// Maximum IO of one node
        /// </summary>
        int MaxIoNum { get; }

        /// <summary>
        /// MaxSpecialDeviceNum
        /// If this node has MaxIoNum and is an special device then this node is limited how many will be added in one project
        /// </summary>
        int MaxSpecialDeviceNum { get; }


    }
}
