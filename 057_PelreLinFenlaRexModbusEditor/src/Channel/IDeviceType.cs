/*
 * Describes a remote device type by its display text, a numeric DDF value and the matching
 * RemoteDeviceType member.
 */
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    public interface IDeviceType
    {
        #region Properties
        /// <summary>
        /// DevType, such as "AH Series"
        /// </summary>
        string DevType { get; }

        int DDFValue { get; }

        RemoteDeviceType GetDeviceTypeEnum();
        #endregion
    }
}
