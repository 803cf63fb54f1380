using PELTELOR.ElreVia.DeviceEditor;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// Parse helpers return false instead of throwing on bad text.
    /// </summary>
    public interface IUtilities
    {
        /// <summary>
        /// Try to convert string to unsigned integer
        /// </summary>
        /// <param name="value">the string</param>
        /// <param name="ret">if the "value" can be converted to unsigned integer, it will be obtained</param>
        /// <returns>True if conversion succeeds</returns>
        bool TryParseUint(string value, out uint ret);

        /// <summary>
        /// Try to convert string to integer
        /// </summary>
        bool TryParseInt(string value, out int ret);

        /// <summary>
        /// check if this connector is online or not
        /// </summary>
        /// <param name="connectorEditorFrame">the connector</param>
        /// <returns>true if online, false if not</returns>
        bool IsOnline(IConnectorEditorFrame connectorEditorFrame);
    }
}
