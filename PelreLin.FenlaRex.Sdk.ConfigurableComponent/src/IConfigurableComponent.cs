// Missing vendor code (PelreLin.FenlaRex.Sdk.ConfigurableComponent), written for part 055: a configuration item that
// loads its value from the device.
namespace PelreLin.FenlaRex.Sdk.ConfigurableComponent
{
    /// <summary>
    /// A configuration item whose value is read from the device's parameters.
    /// </summary>
    public interface IConfigurableComponent
    {
        /// <summary>
        /// Reads the item from the device; returns whether the value could be loaded.
        /// </summary>
        bool LoadConfigData();
    }
}
