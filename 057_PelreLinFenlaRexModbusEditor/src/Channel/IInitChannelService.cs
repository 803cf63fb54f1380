using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ModbusEditor.Channel.Interface;

namespace PelreLin.FenlaRex.ModbusEditor.Channel
{
    /// <summary>
    /// The Interface is used to manage the Channel function (ID Range from 1100 to 1200)
    /// </summary>
    public interface IInitChannelService : IChannelServiceBase
    {
        /// <summary>
        /// Maximum initial channel number
        /// </summary>
        UInt32 MaxInitChannelNumber { get; }

        /// <summary>
        /// Initialize Service
        /// </summary>
        /// <param name="maxInitNumber">the maximum number of initial channels</param>
        void Init(UInt32 maxInitNumber);

        /// <summary>
        /// Create a initial channel with specific parameters.
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <param name="item">The item to be created</param>
        /// <returns>True if channel is created, otherwise false</returns>
        bool CreateSlaveInitChannel(IConnector conn, IModbusChannelInitItem item);

        /// <summary>
        /// Update the initial channel with specific parameters.
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <param name="newItem">Updated item.</param>
        void UpdateSlaveInitChannel(IConnector conn, IModbusChannelInitItem newItem);

        /// <summary>
        /// Remove a initial channel with specific parameters.
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <param name="item">The item to be deleted.</param>
        void RemoveSingleInitChannelParameter(IConnector conn, IModbusChannelInitItem item);

        /// <summary>
        /// Read the slave initial channels
        /// </summary>
        /// <param name="conn">Connector is the device object including physical address, channel, cyclic task etc.</param>
        /// <returns>normal item(s) is read from Connector and returns it to the caller</returns>
        IList<IModbusChannelInitItem> LoadSlaveInitChannels(IConnector conn);

        /// <summary>
        /// Check if the FCAccessType is legal for the valid initialization channel
        /// </summary>
        /// <param name="copyItems">items which is copied</param>
        /// <returns>True if the FCAccessType is legal for the valid initialization channel, false if not</returns>
        bool IsLegalInitChannel(List<IModbusChannelInitItem> copyItems, IDeviceType deviceType);
    }
}
