/*
 * Two-value choice between New and Edit.
 */
namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// New has the value zero, so it is the default.
    /// </summary>
    public enum EditStyle
    {
        New,
        Edit
    }
}
