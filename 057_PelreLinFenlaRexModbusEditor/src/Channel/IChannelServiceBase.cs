using System;
using PELTELOR.ElreVia.DeviceObject;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// Shared by the channel, initial channel and exchange services, which each own their own
    /// parameter ID range.
    /// </summary>
    public interface IChannelServiceBase
    {
        /// <summary>
        /// Need to know the device type (RemoteDevRepository) of the remote station
        /// </summary>
        IRemoteDevRepository RemoteDevRepository { get; set; }

        /// <summary>
        /// Move(exchange) the field channel of a slave channel with another field channel of a slave channel
        /// </summary>
        /// <param name="conn">the connector of the station</param>
        /// <param name="upParamID">the parameter id of the first item to be moved</param>
        /// <param name="downParamID">the parameter id of the second item to be moved</param>
        void MoveChannel(IConnector conn, UInt32 upParamID, UInt32 downParamID);
    }
}
