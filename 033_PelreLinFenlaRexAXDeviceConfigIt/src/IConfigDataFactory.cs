using System.IO;

namespace PelreLin.FenlaRex.AXDeviceConfig.Itf
{
    /// <summary>
    /// To create config data interface and editor config data interface
    /// Config data is generated when add a new device to the device tree
    /// The editor config data is generated when openning a device editor
    /// </summary>
    public interface IConfigDataFactory
    {
        /// <summary>
        /// The overload without a stream builds config data from its default source.
        /// </summary>
        IConfigData CreateDeviceConfigData();
        /// <summary>
        /// Reads editor config data from the stream.
        /// </summary>
        IEditorConfigData CreateEditorConfigData(Stream stream);
        IConfigData CreateDeviceConfigData(Stream stream);
    }
}
