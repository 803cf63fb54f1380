using System;

namespace PelreLin.FenlaRex.ModbusEditor.Channel.Interface
{
    /// <summary>
    /// One read/write exchange with a remote station. The local offsets are addresses in master
    /// memory, the remote offsets are addresses on the station.
    /// </summary>
    public interface IModbusExchangeItem
    {
        /// <summary>
        /// the exchange channel name
        /// </summary>
        String ChannelName { get; set; }

        /// <summary>
        /// the parameter id
        /// </summary>
        UInt32 ParamID { get; set; }

        /// <summary>
        /// the line id (or the number of channel)
        /// </summary>
        Int32 LineId { get; set; }

        /// <summary>
        /// Enable or disable this channel.
        /// </summary>
        bool IsEnabled { get; }

        /// <summary>
        /// the station id
        /// </summary>
        Int32 StationId { get; }

        /// <summary>
        /// the remote device type
        /// </summary>
        string RemoteDeviceType { get; }

        /// <summary>
        /// the read function code
        /// </summary>
        FCAccessType ReadAccessType { get; }

        /// <summary>
        /// the read address of remote device
        /// </summary>
        UInt32 ReadRemoteOffset { get; }

        /// <summary>
        /// the length of read address
        /// </summary>
        Int32 ReadLength { get; }

        /// <summary>
        /// the read address host memory
        /// </summary>
        UInt32 ReadLocalOffset { get; }


        /// <summary>
        /// the write function code
        /// </summary>
        FCAccessType WriteAccessType { get; }

        /// <summary>
        /// the write remote address for the remote station
        /// </summary>
        UInt32 WriteRemoteOffset { get; }

        /// <summary>
        /// the write length
        /// </summary>
        Int32 WriteLength { get; }

        /// <summary>
        /// the write local address for the master station
        /// </summary>
        UInt32 WriteLocalOffset { get; }


        /// <summary>
        /// the cycle time for the write and read operation in milliseconds
        /// </summary>
        UInt32 CycleTime { get; set; }

        /// <summary>
        /// the time out for the write and read operation in milliseconds
        /// </summary>
        UInt32 Timeout { get; set; }
    }
}
