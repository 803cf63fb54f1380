using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// The Interface is used to manage the Channel function (ID Range from 30101 to 30130)
    /// </summary>
    public interface IChannelService : IChannelServiceBase
    {
        /// <summary>
        /// Maximum channel number
        /// </summary>
        UInt32 MaxChannelNumber { get; }

        /// <summary>
        /// Initialize Service
        /// </summary>
        /// <param name="maxNumber">the maximum number of channels which is specified in DDF file</param>
        void Init(UInt32 maxNumber);

        /// <summary>
        /// Create a channel with specific parameters.
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <param name="item">The item to be created, consists of parameter ID, number of channel, name, remote station number, remote address, etc.</param>
        /// <returns>True if channel is created, otherwise false</returns>
        bool CreateSlaveChannel(IConnector conn, IModbusChannelModel item, IDeviceType deviceType);

        /// <summary>
        ///  Update the channel with specific parameters.
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <param name="item">Updated item. If the Connector already contains parameters with the specified key, then the existing parameters will be overwritten.</param>
        void UpdateSlaveChannel(IConnector conn, IModbusChannelModel item, IDeviceType deviceType);

        /// <summary>
        /// Remove a channel with specific parameters.
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <param name="item">The item to be deleted, consists of parameter ID, number of channel, name, remote station number, remote address, etc.</param>
        void RemoveChannelParameters(IConnector conn, IModbusChannelItem item);

        /// <summary>
        /// Read the slave channels
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <returns>normal item(s) is read from Connector and returns it to the caller</returns>
        IList<IModbusChannelItem> LoadSlaveChannels(IConnector conn);

        /// <summary>
        /// Checks copied items against the device type before they are pasted; false means at least
        /// one item is not allowed.
        /// </summary>
        bool IsLegalChannel(List<IModbusChannelItem> copyItems, IDeviceType deviceType);
    }
}
